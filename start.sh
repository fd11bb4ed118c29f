#!/usr/bin/env bash
# Starts LANRERIA on 127.0.0.1: the SQL Server stand-in, fastcgi-mono-server4 and nginx.
# Ctrl-C (or killing this script) stops all three.
# Settings: PORT (web, 8080), FCGI_PORT (9001), SQL_PORT (14330), RUN_DIR (./run),
# DB_FILE ($RUN_DIR/LANRERIA.db, created from db/LANRERIA.sql when missing), NO_BUILD=1 to skip the build.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9001}
SQL_PORT=${SQL_PORT:-14330}
RUN_DIR=${RUN_DIR:-$here/run}
DB_FILE=${DB_FILE:-$RUN_DIR/LANRERIA.db}
mkdir -p "$RUN_DIR"
[ "${NO_BUILD:-}" = 1 ] || dotnet build "$here/LANRERIA.slnx" -v q -nologo

trap 'trap - EXIT INT TERM; kill $(jobs -p) 2>/dev/null; wait; exit 0' EXIT INT TERM
wait_port() { for _ in $(seq 1 300); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 0.2; done; echo "port $1 did not open" >&2; exit 1; }

dotnet "$here/stubs/SqlServer/bin/SqlServer.dll" "$SQL_PORT" "$DB_FILE" "$here/db/LANRERIA.sql" &
wait_port "$SQL_PORT"

cat > "$here/src/App_Data/connectionStrings.config" <<CONF
<connectionStrings>
  <add name="conString" connectionString="Data Source=127.0.0.1,$SQL_PORT;Initial Catalog=LANRERIA;User ID=lanreria;Password=lanreria" />
</connectionStrings>
CONF
fastcgi-mono-server4 /applications=/:"$here/src" /socket=tcp:127.0.0.1:"$FCGI_PORT" &
wait_port "$FCGI_PORT"

sed -e "s|@RUN@|$RUN_DIR|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" -e "s|@ROOT@|$here/src|g" \
    "$here/nginx.conf" > "$RUN_DIR/nginx.conf"
nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR" &
wait_port "$PORT"
echo "LANRERIA is running at http://127.0.0.1:$PORT/login.aspx"
wait
