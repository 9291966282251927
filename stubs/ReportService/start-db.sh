#!/bin/bash
# Starts the database stand-in: MariaDB in sql_mode=ORACLE on 127.0.0.1:3307 with its own data folder, then
# creates the database intex, its user and the tables of schema.sql. Safe to run twice.
set -e
cd "$(dirname "$0")"
DATA=${INTEX_DB_DATA:-/tmp/intex-db}
SOCK=$DATA/mariadb.sock
if [ ! -d "$DATA/mysql" ]; then
  mariadb-install-db --user=root --datadir="$DATA" > "$DATA.log" 2>&1
fi
if ! mariadb-admin --socket="$SOCK" ping > /dev/null 2>&1; then
  setsid nohup mariadbd --user=root --datadir="$DATA" --socket="$SOCK" --bind-address=127.0.0.1 --port=3307 \
    --sql-mode=ORACLE >> "$DATA.log" 2>&1 < /dev/null &
  for i in $(seq 60); do mariadb-admin --socket="$SOCK" ping > /dev/null 2>&1 && break; sleep 1; done
fi
mariadb --socket="$SOCK" -e "CREATE DATABASE IF NOT EXISTS intex;
  CREATE USER IF NOT EXISTS intex@'127.0.0.1' IDENTIFIED BY 'intex';
  GRANT ALL ON intex.* TO intex@'127.0.0.1';"
mariadb --socket="$SOCK" intex < schema.sql
