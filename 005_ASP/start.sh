#!/usr/bin/env bash
# Starts the web console: Debian's fastcgi-mono-server4 (Mono's ASP.NET) behind nginx, both on
# this machine only, until Ctrl-C or TERM.
#   005_ASP/start.sh [port] [web root]     port 8080 and 005_ASP/web unless given
# Build first: dotnet build 005_ASP/ASP.csproj (the web root's bin/).
set -euo pipefail
port=${1:-8080}
root=$(cd "${2:-$(dirname "$0")/web}" && pwd)
run=$(mktemp -d /tmp/mc7web.XXXXXX)
export MONO_IOMAP=all

cat > "$run/nginx.conf" <<CONF
$([ "$(id -u)" = 0 ] && echo "user root;")
worker_processes 1;
daemon off;
pid $run/nginx.pid;
error_log $run/nginx.log;
events { worker_connections 64; }
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_body_temp_path $run/body;
    proxy_temp_path $run/proxy;
    fastcgi_temp_path $run/fastcgi;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    server {
        listen 127.0.0.1:$port;
        root $root;
        charset utf-8;
        location ~* ^/(bin|App_Data)/ { return 404; }
        location ~* \.(gif|png|jpg|ico|css|js)$ { }
        location / {
            fastcgi_read_timeout 120s;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$run/fastcgi.sock;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:"$root" /socket=unix /filename="$run/fastcgi.sock" &
fastcgi=$!
nginx -c "$run/nginx.conf" -p "$run" &
nginx=$!
trap 'kill $nginx $fastcgi 2>/dev/null || true; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
echo "Web console: http://127.0.0.1:$port/Logon.aspx"
wait -n
