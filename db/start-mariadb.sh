#!/usr/bin/env bash
# Installs Debian's MariaDB server when it is missing, starts it when it is not running, waits until it
# answers, and loads the Hall of Fame schema.
set -euo pipefail
if [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mariadb-admin ping --silent 2>/dev/null; then
    service mariadb start
fi
for _ in $(seq 60); do
    mariadb-admin ping --silent >/dev/null 2>&1 && break
    sleep 1
done
mariadb < "$(dirname "$0")/hall_of_fame.sql"
