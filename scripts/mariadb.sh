#!/usr/bin/env bash
# Makes sure a MariaDB answers on 127.0.0.1:$LORVIREN_DB_PORT (default 3306) with the user lorviren/lorviren;
# when none runs, starts a throwaway instance with its own data folder ($LORVIREN_DB_DATA, default .db/).
set -euo pipefail
cd "$(dirname "$0")/.."
PORT=${LORVIREN_DB_PORT:-3306}
DATA=${LORVIREN_DB_DATA:-$PWD/.db}
SQL="CREATE USER IF NOT EXISTS 'lorviren'@'127.0.0.1' IDENTIFIED BY 'lorviren'; GRANT ALL ON *.* TO 'lorviren'@'127.0.0.1'; FLUSH PRIVILEGES; CREATE DATABASE IF NOT EXISTS lorviren;"
if mariadb -h127.0.0.1 -P"$PORT" -ulorviren -plorviren -e 'select 1' >/dev/null 2>&1; then exit 0; fi
if mariadb-admin -h127.0.0.1 -P"$PORT" ping >/dev/null 2>&1; then
  # a server of this machine runs there: give it the user through its root socket
  mariadb -uroot -e "$SQL"; exit 0
fi
if [ ! -d "$DATA/mysql" ]; then
  mkdir -p "$DATA"
  mariadb-install-db --datadir="$DATA" --user=root --auth-root-authentication-method=normal --skip-test-db >"$DATA/install.log" 2>&1
fi
nohup mariadbd --no-defaults --datadir="$DATA" --socket="$DATA/s.sock" --pid-file="$DATA/p.pid" --port="$PORT" \
  --bind-address=127.0.0.1 --user=root --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
  --skip-name-resolve >"$DATA/server.log" 2>&1 &
for i in $(seq 1 60); do
  mariadb-admin --socket="$DATA/s.sock" -uroot ping >/dev/null 2>&1 && break
  sleep 1
done
mariadb --socket="$DATA/s.sock" -uroot -e "$SQL"
