#!/usr/bin/env bash
# The reporting database that SyncDatabase copies into: Debian's MariaDB server (mariadb-server),
# on 127.0.0.1:3306, with its files and its socket in the folder given (made on the first start,
# with FenmelinReporting.sql and the user fenmelin, password fenmelin). Prints "reporting database
# ready" once it takes connections, then runs until it is stopped.
set -euo pipefail
dir=$(realpath -m "${1:?usage: reporting-db.sh FOLDER}")
schema="$(dirname "$0")/FenmelinReporting.sql"
new=false
if [ ! -d "$dir/data" ]; then
    mkdir -p "$dir"
    mariadb-install-db --no-defaults --user=root --datadir="$dir/data" > "$dir/install.log" 2>&1
    new=true
fi
mariadbd --no-defaults --user=root --datadir="$dir/data" --socket="$dir/mariadb.sock" \
    --pid-file="$dir/mariadb.pid" --bind-address=127.0.0.1 --port=3306 --skip-name-resolve \
    --log-error="$dir/error.log" &
db=$!
trap 'kill $db 2>/dev/null; wait $db' EXIT
for _ in $(seq 100); do
    mariadb-admin --no-defaults --socket="$dir/mariadb.sock" ping > /dev/null 2>&1 && break
    sleep 0.2
done
if $new; then
    mariadb --no-defaults --socket="$dir/mariadb.sock" <<SQL
CREATE DATABASE FenmelinReporting;
CREATE USER 'fenmelin'@'%' IDENTIFIED BY 'fenmelin';
GRANT ALL ON FenmelinReporting.* TO 'fenmelin'@'%';
USE FenmelinReporting;
SOURCE $schema;
SQL
fi
echo "reporting database ready"
wait $db
