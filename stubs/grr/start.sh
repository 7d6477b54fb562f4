#!/bin/bash
# Starts the GRR booking database for tests: a real MariaDB server (Debian's mariadb-server, reached through unixODBC
# and odbc-mariadb) on 127.0.0.1 with its data under DATADIR, creates the database `grr` with grr.sql and a user for
# the ODBC connection, then prints the ODBC connection string (bookingElt.url of a GRR configuration).
# Usage: start.sh [DATADIR] [PORT]   (or GRR_DATA, GRR_PORT; GRR_USER, GRR_PASSWORD set the account)
# Idempotent: a server already running on DATADIR is reused. Stop: kill "$(cat DATADIR/mariadb.pid)"
set -e
DATA=$(realpath -m "${1:-${GRR_DATA:-/tmp/grr-mariadb}}")
PORT=${2:-${GRR_PORT:-13306}}
DBUSER=${GRR_USER:-grr}
DBPASS=${GRR_PASSWORD:-grr}
HERE=$(cd "$(dirname "$0")" && pwd)
SOCK="$DATA/mariadb.sock"
ME=$(id -un)
client() { mariadb --no-defaults --protocol=socket --socket="$SOCK" -u"$ME" "$@"; }

if ! mariadb-admin --no-defaults --protocol=socket --socket="$SOCK" -u"$ME" ping >/dev/null 2>&1; then
  if [ ! -d "$DATA/mysql" ]; then
    mkdir -p "$DATA"
    mariadb-install-db --no-defaults --user="$ME" --datadir="$DATA" --auth-root-authentication-method=socket \
      --skip-test-db >"$DATA/install.log" 2>&1 || { cat "$DATA/install.log" >&2; exit 1; }
  fi
  setsid mariadbd --no-defaults --user="$ME" --datadir="$DATA" --socket="$SOCK" --pid-file="$DATA/mariadb.pid" \
    --bind-address=127.0.0.1 --port="$PORT" --skip-name-resolve --log-error="$DATA/error.log" </dev/null >/dev/null 2>&1 &
  for i in $(seq 60); do
    mariadb-admin --no-defaults --protocol=socket --socket="$SOCK" -u"$ME" ping >/dev/null 2>&1 && break
    [ "$i" = 60 ] && { tail -20 "$DATA/error.log" >&2; exit 1; }
    sleep 0.5
  done
fi
client <<SQL
CREATE DATABASE IF NOT EXISTS grr CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$DBUSER'@'127.0.0.1' IDENTIFIED BY '$DBPASS';
GRANT ALL PRIVILEGES ON grr.* TO '$DBUSER'@'127.0.0.1';
SQL
client grr <"$HERE/grr.sql"
echo "Driver={MariaDB Unicode};Server=127.0.0.1;Port=$PORT;Database=grr;Uid=$DBUSER;Pwd=$DBPASS;"
