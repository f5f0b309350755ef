#!/usr/bin/env bash
# Starts the stand-in for the central sync API (stubs/SyncServer) in the background, builds it first,
# and waits until it answers. Does nothing when it already answers. Idempotent.
#   stubs/SyncServer/start.sh [data-file]
#   SYNC_SERVER_URL   (default http://127.0.0.1:5080)   where it listens
#   SYNC_SERVER_DATA  (default stubs/SyncServer/run/central.json) the central office's company,
#                     locations and users; written when missing with locations Main Store and Branch and one user at both:
#                     user name SYNC_ADMIN_USER (default admin), password SYNC_ADMIN_PASSWORD (default Admin#2026).
#                     What it accepted later is kept in <data>.state.json; its log is <data>.log, its pid <data>.pid.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
url="${SYNC_SERVER_URL:-http://127.0.0.1:5080}"
data="${1:-${SYNC_SERVER_DATA:-$here/run/central.json}}"
mkdir -p "$here/run"

hostport="${url#*://}"; hostport="${hostport%%/*}"
answers() { (exec 3<>"/dev/tcp/${hostport%%:*}/${hostport##*:}") 2>/dev/null; }
if answers; then echo "SyncServer already answers at $url"; exit 0; fi

if [ ! -f "$data" ]; then
  mkdir -p "$(dirname "$data")"
  user="${SYNC_ADMIN_USER:-admin}"
  hash="$(printf '%s' "${SYNC_ADMIN_PASSWORD:-Admin#2026}" | sha512sum | cut -d' ' -f1 | tr a-f A-F)"
  cat > "$data" <<JSON
{
  "companyId": 1,
  "company": { "CompanyName": "Central Office", "CompanyAddress": "1 Main Road", "CompanyPhone": "+10000000000", "ReceiptFooter": "Thank you" },
  "settings": { "CompanyName": "Central Office", "CompanyAddress": "1 Main Road", "CompanyPhone": "+10000000000" },
  "locations": [
    { "ID": 1, "Name": "Main Store", "IsStore": true, "ContainsInventory": true, "AdministratorId": 1, "AssociatedUser": 1 },
    { "ID": 2, "Name": "Branch", "IsStore": true, "ContainsInventory": true, "AdministratorId": 1, "AssociatedUser": 1 }
  ],
  "users": [
    { "ID": 1, "FirstName": "Central", "OtherNames": "Admin", "Email": "$user", "PasswordHash": "$hash", "LocationIDs": [1, 2], "Role": ["Super"] }
  ],
  "bearerTokens": []
}
JSON
fi

dotnet build "$here/SyncServer.csproj" -c Release -o "$here/bin/out" -nologo -v q >"$here/run/build.log" 2>&1 \
  || { cat "$here/run/build.log" >&2; exit 1; }
nohup dotnet "$here/bin/out/SyncServer.dll" --urls "$url" --data "$data" >"$data.log" 2>&1 &
echo $! >"$data.pid"
for _ in $(seq 1 120); do
  if answers; then echo "SyncServer answers at $url (data: $data)"; exit 0; fi
  sleep 0.5
done
echo "SyncServer did not answer; see $data.log" >&2
exit 1
