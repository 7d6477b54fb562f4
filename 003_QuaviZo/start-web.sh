#!/usr/bin/env bash
# Starts the web site TORRIDOR (README, "Web site") on http://127.0.0.1:$WEB_PORT/ (default 8080): the SQL Server
# stand-in on the loopback port named in $DATA_DIR/prive/QuaviZoOptions.xml (its databases in $DATA_DIR/sql, the base
# tables of schema.sql made on the first start), the site's ASP.NET host fastcgi-mono-server4 on 127.0.0.1:$FCGI_PORT
# (default 9080) and nginx in front of it. Ctrl+C (or TERM) stops all three.
# DATA_DIR (default 003_QuaviZo/data) must be the BraraLinDir of the site's Web.config; SITE_DIR (default
# 003_QuaviZo/src/TORRIDOR, built) lets a copy of the site run.
set -u
here=$(cd "$(dirname "$0")" && pwd)
site=${SITE_DIR:-$here/src/TORRIDOR}
data=${DATA_DIR:-$here/data}
web=${WEB_PORT:-8080}
fcgi=${FCGI_PORT:-9080}
sqlport=$(sed -n 's#.*<sqlName>[^,<]*,\([0-9]*\)</sqlName>.*#\1#p' "$data/prive/QuaviZoOptions.xml")
export MONO_IOMAP=all GOOGLE_STORE_DIR=${GOOGLE_STORE_DIR:-$data/google-store} EWS_STORE_DIR=${EWS_STORE_DIR:-$data/ews-store}
sql="mono $here/../stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe"
if [ ! -d "$data/sql" ]; then
    $sql --data "$data/sql" --script QuaviZo "$data/schema.sql" || exit 1
fi
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
user $(id -un);
worker_processes 1;
pid $run/nginx.pid;
error_log $run/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$web;
    root $site;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$run"; exit 0' INT TERM
$sql --port "$sqlport" --data "$data/sql" & pids+=($!)
(cd "$site" && exec fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi) & pids+=($!)
nginx -c "$run/nginx.conf" -p "$run" 2>/dev/null & pids+=($!)
echo "web site on http://127.0.0.1:$web/ (SQL Server stand-in on 127.0.0.1:$sqlport)"
wait
