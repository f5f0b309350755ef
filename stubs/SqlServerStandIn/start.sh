#!/usr/bin/env bash
# Starts what stands in for SQL Server: a PostgreSQL 15 cluster on 127.0.0.1 (data under /tmp) and the
# SQL Server stand-in (TDS on 127.0.0.1,14330) in front of it. Safe to call again: what already answers
# is left running. Programs connect with
#   Server=127.0.0.1,14330;User Id=sa;Password=StandIn#2026;Encrypt=False;TrustServerCertificate=True;Initial Catalog=<db>
# (user id, password and port: appsettings.json beside this script).
# "start.sh --restart" first stops the stand-in this script started (its pid is in /tmp/sqlstandin.pid),
# so a rebuilt stand-in takes its place; PostgreSQL and its databases stay.
# Environment: STANDIN_PG_PORT (55432), STANDIN_PG_DATA (/tmp/sqlstandin-pg), STANDIN_LOG (/tmp/sqlstandin.log).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
pg_bin=/usr/lib/postgresql/15/bin
pg_port="${STANDIN_PG_PORT:-55432}"
pg_data="${STANDIN_PG_DATA:-/tmp/sqlstandin-pg}"
log="${STANDIN_LOG:-/tmp/sqlstandin.log}"
port="$(grep -o '"Port"[^,}]*' "$here/appsettings.json" | grep -o '[0-9]\+' || echo 14330)"

# one caller at a time (the start script, CI and tests may call this together)
exec 9>/tmp/sqlstandin-start.lock
flock 9

as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

if [ "${1:-}" = "--restart" ] && [ -s /tmp/sqlstandin.pid ]; then
  kill "$(cat /tmp/sqlstandin.pid)" 2>/dev/null || true
  for _ in $(seq 1 20); do answers "$port" || break; sleep 0.25; done
fi

# 1. PostgreSQL
if ! answers "$pg_port"; then
  if [ ! -s "$pg_data/PG_VERSION" ]; then
    mkdir -p "$pg_data"
    [ "$(id -u)" = 0 ] && chown postgres:postgres "$pg_data"
    as_pg "$pg_bin/initdb" -D "$pg_data" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >/dev/null
  fi
  as_pg "$pg_bin/pg_ctl" -D "$pg_data" -l "$pg_data/server.log" -w \
    -o "-c listen_addresses=127.0.0.1 -c port=$pg_port -c unix_socket_directories=/tmp -c max_connections=300 -c fsync=off" start >/dev/null 9>&-
fi

# 2. the stand-in
if ! answers "$port"; then
  dotnet build "$here/SqlServerStandIn.csproj" -c Release -o "$here/bin/out" -v q -nologo -nodeReuse:false >/dev/null 9>&-
  nohup dotnet "$here/bin/out/SqlServerStandIn.dll" "--Postgres=Host=127.0.0.1;Port=$pg_port;Username=postgres" >"$log" 2>&1 9>&- &
  echo $! >/tmp/sqlstandin.pid
  for _ in $(seq 1 120); do
    answers "$port" && break
    if ! kill -0 "$(cat /tmp/sqlstandin.pid)" 2>/dev/null; then cat "$log" >&2; exit 1; fi
    sleep 0.5
  done
  answers "$port" || { echo "SQL Server stand-in did not start; see $log" >&2; exit 1; }
fi
echo "SQL Server stand-in answers on 127.0.0.1,$port (PostgreSQL on 127.0.0.1:$pg_port)"
