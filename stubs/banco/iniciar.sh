#!/usr/bin/env bash
# Stand-in do servidor de banco do hospital (SQL Server, Oracle ou SAP HANA, que não existem aqui):
# um MariaDB (pacote mariadb-server do Debian) numa pasta de dados própria, em 127.0.0.1 na porta que
# o ServerName de src/workerrac.ini indica, com o banco e o usuário desse INI, o esquema
# src/schema.sql e o conteúdo stubs/banco/seed.sql. Rodado de novo, recomeça do zero.
# Fica rodando em segundo plano; o pid está em .banco/mariadb.pid.
set -euo pipefail
raiz=$(cd "$(dirname "$0")/../.." && pwd)
ini="$raiz/src/workerrac.ini"
pasta="$raiz/.banco"

valor() { sed -n "s/^$1=//p" "$ini" | tr -d '\r' | head -n 1; }
servidor=$(valor ServerName)
porta=${servidor##*,}
[ "$porta" = "$servidor" ] && porta=3306
usuario=$(valor LogId)
senha=$(valor LogPass)
banco=$(valor DataBase)

if ! command -v mariadbd >/dev/null 2>&1 && [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
export PATH="$PATH:/usr/sbin"

if [ -f "$pasta/mariadb.pid" ]; then
    kill "$(cat "$pasta/mariadb.pid")" 2>/dev/null || true
    for _ in $(seq 1 50); do kill -0 "$(cat "$pasta/mariadb.pid")" 2>/dev/null || break; sleep 0.2; done
fi
rm -rf "$pasta"
mkdir -p "$pasta"

mariadb-install-db --no-defaults --user=root --datadir="$pasta/dados" >"$pasta/install.log" 2>&1
setsid mariadbd --no-defaults --user=root --datadir="$pasta/dados" --socket="$pasta/mariadb.sock" \
    --pid-file="$pasta/mariadb.pid" --bind-address=127.0.0.1 --port="$porta" \
    --lower-case-table-names=1 --character-set-server=utf8mb4 --log-error="$pasta/mariadb.log" \
    </dev/null >/dev/null 2>&1 &

for _ in $(seq 1 100); do
    mariadb-admin --no-defaults --socket="$pasta/mariadb.sock" -uroot ping >/dev/null 2>&1 && break
    sleep 0.3
done

sql() { mariadb --no-defaults --socket="$pasta/mariadb.sock" -uroot "$@"; }
sql <<SQL
DELETE FROM mysql.global_priv WHERE User = '';
FLUSH PRIVILEGES;
CREATE DATABASE \`$banco\`;
CREATE USER '$usuario'@'%' IDENTIFIED BY '$senha';
GRANT ALL PRIVILEGES ON *.* TO '$usuario'@'%';
SQL
sql --default-character-set=utf8mb4 "$banco" < "$raiz/src/schema.sql"
sql --default-character-set=utf8mb4 "$banco" < "$raiz/stubs/banco/seed.sql"
echo "Banco stand-in (MariaDB) em 127.0.0.1:$porta, banco $banco"
