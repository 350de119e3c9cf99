#!/usr/bin/env bash
# Serves the WAP space pages (src/) on 127.0.0.1:PORT (default 8080): nginx in front of
# Mono's fastcgi-mono-server4, in the foreground until Ctrl-C or SIGTERM, which stops both.
set -euo pipefail
port=${1:-8080}
root=$(cd "$(dirname "$0")" && pwd)
site=$root/src
run=$root/.run/$port

if [ ! -f "$site/bin/Space.dll" ] || [ -n "$(find "$site" -path "$site/obj" -prune -o \( -name '*.cs' -o -name '*.csproj' \) -newer "$site/bin/Space.dll" -print)" ]; then
    dotnet build "$site/Space.csproj"
fi
[ -f "$site/App_Data/Space.db" ] || sqlite3 "$site/App_Data/Space.db" < "$site/App_Data/Space.sql"

mkdir -p "$run"
rm -f "$run/mono.sock"
cat > "$run/nginx.conf" <<CONF
daemon off;
user $(id -un);
worker_processes 1;
pid nginx.pid;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path body;
    fastcgi_temp_path fastcgi;
    proxy_temp_path proxy;
    uwsgi_temp_path uwsgi;
    scgi_temp_path scgi;
    client_max_body_size 10m;
    server {
        listen 127.0.0.1:$port;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$run/mono.sock;
        }
    }
}
CONF

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait || true; }
trap stop EXIT
trap 'exit 0' TERM INT
fastcgi-mono-server4 /applications=/:"$site" /socket=unix:"$run/mono.sock" &
pids+=($!)
nginx -p "$run/" -c nginx.conf -e error.log &
pids+=($!)
echo "Serving $site on http://127.0.0.1:$port/"
wait -n
