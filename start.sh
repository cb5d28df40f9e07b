#!/usr/bin/env bash
# The start command: MariaDB (when none answers), the build, then the site under fastcgi-mono-server4 behind nginx
# on 127.0.0.1:$LORVIREN_PORT (default 8080), both as normal processes with their pid, logs and temp files in
# $LORVIREN_RUN (default .run/). Waits until Default.aspx answers (the first request migrates and seeds the
# database). Settings: LORVIREN_PORT, LORVIREN_FCGI_PORT (default port+1000), LORVIREN_RUN,
# LORVIREN_SITE (the site folder, default 005_LorvirenCloudWebSite), LORVIREN_BUILD=0 to skip the build.
# Stop it with stop.sh (same LORVIREN_RUN).
set -euo pipefail
cd "$(dirname "$0")"
PORT=${LORVIREN_PORT:-8080}
FCGI_PORT=${LORVIREN_FCGI_PORT:-$((PORT + 1000))}
RUN=$(mkdir -p "${LORVIREN_RUN:-.run}" && cd "${LORVIREN_RUN:-.run}" && pwd)
SITE=$(cd "${LORVIREN_SITE:-005_LorvirenCloudWebSite}" && pwd)

bash scripts/deps.sh
bash scripts/mariadb.sh
if [ "${LORVIREN_BUILD:-1}" != 0 ]; then
  dotnet build 005_LorvirenCloudWebSite/Lorviren.Cloud.Web.Site.csproj -nologo -v q
fi

LORVIREN_RUN="$RUN" bash stop.sh >/dev/null 2>&1 || true
for p in "$PORT" "$FCGI_PORT"; do
  if (exec 3<>"/dev/tcp/127.0.0.1/$p") 2>/dev/null; then
    echo "port $p is taken (another start? stop it with stop.sh, or set LORVIREN_PORT)" >&2; exit 1
  fi
done
mkdir -p "$RUN/tmp" "$RUN/nginx"
# the mail pickup folder named in Web.config
MAIL=$(sed -n 's/.*pickupDirectoryLocation="\([^"]*\)".*/\1/p' "$SITE/Web.config")
[ -z "$MAIL" ] || mkdir -p "$MAIL"

USER_LINE=; [ "$(id -u)" = 0 ] && USER_LINE="user root;"
cat >"$RUN/nginx.conf" <<EOF
$USER_LINE
daemon off;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/nginx/body;
  proxy_temp_path $RUN/nginx/proxy;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  client_max_body_size 100m;
  fastcgi_read_timeout 600s;
  fastcgi_buffer_size 32k;
  fastcgi_buffers 16 32k;
  server {
    listen 127.0.0.1:$PORT default_server;
    server_name _;
    root $SITE;
    location = / { return 302 /Default.aspx; }
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      fastcgi_param QUERY_STRING \$query_string;
      fastcgi_param REQUEST_METHOD \$request_method;
      fastcgi_param CONTENT_TYPE \$content_type;
      fastcgi_param CONTENT_LENGTH \$content_length;
      fastcgi_param SCRIPT_NAME \$fastcgi_script_name;
      fastcgi_param REQUEST_URI \$request_uri;
      fastcgi_param DOCUMENT_URI \$document_uri;
      fastcgi_param DOCUMENT_ROOT \$document_root;
      fastcgi_param SERVER_PROTOCOL \$server_protocol;
      fastcgi_param REQUEST_SCHEME \$scheme;
      fastcgi_param HTTPS \$https if_not_empty;
      fastcgi_param GATEWAY_INTERFACE CGI/1.1;
      fastcgi_param REMOTE_ADDR \$remote_addr;
      fastcgi_param REMOTE_PORT \$remote_port;
      fastcgi_param SERVER_ADDR \$server_addr;
      fastcgi_param SERVER_PORT \$server_port;
      # the request's own host name, so that a company subdomain reaches the site as itself
      fastcgi_param SERVER_NAME \$host;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
EOF

TMPDIR="$RUN/tmp" nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
  >"$RUN/fastcgi.log" 2>&1 </dev/null &
echo $! >"$RUN/fastcgi.pid"
nohup nginx -c "$RUN/nginx.conf" -p "$RUN" -e "$RUN/nginx-error.log" >"$RUN/nginx.log" 2>&1 </dev/null &
echo $! >"$RUN/nginx.master.pid"

URL="http://127.0.0.1:$PORT/Default.aspx"
for i in $(seq 1 120); do
  if curl -sf -o /dev/null --max-time 600 "$URL"; then
    echo "Lorviren Cloud is up: $URL (stop: bash stop.sh)"
    exit 0
  fi
  sleep 2
done
echo "the site did not answer on $URL; see $RUN/fastcgi.log and $RUN/nginx-error.log" >&2
tail -n 40 "$RUN/fastcgi.log" >&2 || true
exit 1
