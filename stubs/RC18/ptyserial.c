/* Part of the RC18 stand-in (stubs/RC18), loaded into the program with LD_PRELOAD. A serial port
 * opened by Debian's Mono 6.8 reads and sets its modem lines (DTR, RTS) and fails when it can't.
 * A pseudo-terminal has no modem lines and refuses those calls, so here they succeed on one as
 * on a cable whose lines are all low; every other call goes to the real ioctl unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list arguments;
    va_start(arguments, request);
    void *argument = va_arg(arguments, void *);
    va_end(arguments);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, argument);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)argument = 0;
        result = 0;
    }
    return result;
}
