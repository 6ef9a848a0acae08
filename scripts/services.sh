#!/usr/bin/env bash
# Starts every server a run of the broker API needs, all on 127.0.0.1:
#   MariaDB  3306  databases metaverse_broker and sso, user broker/broker (sso gets stubs/sso.sql)
#   dynalite 8000  DynamoDB stand-in, in memory (npm package pinned in package.json)
#   echo     8100  stubs/echo-system.js, the echo system ledger stand-in
# Idempotent: what is installed is not installed again, what runs is not started again.
# Needs root (apt-get, MariaDB's root account through its unix socket). Logs go to $LOG_DIR.
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
LOG_DIR="${BROKER_SERVICES_LOG_DIR:-/tmp/broker-services}"
HOST=127.0.0.1
DB_PORT=3306
DYNALITE_PORT=8000
ECHO_PORT=8100
export PATH="$PATH:/usr/sbin:/sbin"
mkdir -p "$LOG_DIR"

port_open() { (exec 3<>"/dev/tcp/$HOST/$1") 2>/dev/null; }

wait_port() {
    local name=$1 port=$2
    for _ in $(seq 1 60); do
        if port_open "$port"; then echo "$name is up on $HOST:$port"; return 0; fi
        sleep 1
    done
    echo "$name did not open $HOST:$port within 60s; see $LOG_DIR" >&2
    exit 1
}

# --- MariaDB ---------------------------------------------------------------
if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin --protocol=socket ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld "$LOG_DIR/mariadb"
    chown mysql:mysql /run/mysqld "$LOG_DIR/mariadb"
    if [ ! -d /var/lib/mysql/mysql ]; then
        mariadb-install-db --user=mysql --datadir=/var/lib/mysql >"$LOG_DIR/mariadb-install.log" 2>&1
    fi
    nohup mysqld_safe --user=mysql --bind-address="$HOST" --port="$DB_PORT" \
        --skip-syslog --log-error="$LOG_DIR/mariadb/error.log" >"$LOG_DIR/mariadb.log" 2>&1 </dev/null &
fi
wait_port MariaDB "$DB_PORT"
for _ in $(seq 1 30); do
    mariadb-admin --protocol=socket ping >/dev/null 2>&1 && break
    sleep 1
done

mariadb --protocol=socket -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS metaverse_broker CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS sso CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'broker'@'127.0.0.1' IDENTIFIED BY 'broker';
CREATE USER IF NOT EXISTS 'broker'@'localhost' IDENTIFIED BY 'broker';
GRANT ALL PRIVILEGES ON metaverse_broker.* TO 'broker'@'127.0.0.1', 'broker'@'localhost';
GRANT ALL PRIVILEGES ON sso.* TO 'broker'@'127.0.0.1', 'broker'@'localhost';
FLUSH PRIVILEGES;
SQL
mariadb --protocol=socket -uroot sso <"$ROOT/stubs/sso.sql"

# --- Node servers ----------------------------------------------------------
cd "$ROOT"
if [ "$(node -p "try { require('./node_modules/dynalite/package.json').version } catch { '' }")" != "4.0.0" ]; then
    npm ci --no-audit --no-fund
fi

start_node() {
    local name=$1 port=$2; shift 2
    if port_open "$port"; then
        echo "$name already listens on $HOST:$port"
    else
        nohup node "$@" >"$LOG_DIR/$name.log" 2>&1 </dev/null &
        echo $! >"$LOG_DIR/$name.pid"
    fi
    wait_port "$name" "$port"
}

start_node dynalite "$DYNALITE_PORT" node_modules/dynalite/cli.js --host "$HOST" --port "$DYNALITE_PORT"
start_node echo-system "$ECHO_PORT" stubs/echo-system.js --host "$HOST" --port "$ECHO_PORT"
