/* Serial line stand-in (stubs/IntensitySensor): lets a pseudo-terminal open as a serial port
 * under Mono. Mono's SerialPort reads and sets the DTR and RTS lines when it opens a port; a
 * pseudo-terminal has no modem lines and Linux refuses those requests (ENOTTY), so the open
 * fails. Loaded into the program with LD_PRELOAD, this keeps the lines of such a port in memory:
 * a request that the terminal refuses for that reason reads or sets them there.
 * Build: gcc -shared -fPIC -o pty-serial.so pty-serial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list arguments;
    va_start(arguments, request);
    void *argument = va_arg(arguments, void *);
    va_end(arguments);
    if (!real) real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, argument);
    if (result != -1 || errno != ENOTTY) return result;
    switch (request)
    {
        case TIOCMGET: *(int *)argument = lines; return 0;
        case TIOCMSET: lines = *(int *)argument; return 0;
        case TIOCMBIS: lines |= *(int *)argument; return 0;
        case TIOCMBIC: lines &= ~*(int *)argument; return 0;
    }
    return result;
}
