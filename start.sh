#!/usr/bin/env bash
# Installs what is missing, starts MariaDB, loads the schema, builds, and serves the site on http://127.0.0.1:8080/
set -eu
cd "$(dirname "$0")"
top=$(pwd)
missing=""
for p in mariadb-server mono-fastcgi-server4 nginx-light curl; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS pos; CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos'; GRANT ALL ON pos.* TO 'pos'@'localhost';"
mariadb pos < db/schema.sql

dotnet build src/Backoffice.csproj -nologo -v q
cp stubs/Login.aspx web/Login.aspx

mkdir -p run
for f in run/fastcgi.pid run/nginx.pid; do
    [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null || true
done
sleep 1
nohup fastcgi-mono-server4 /applications=/:"$top/web" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
echo $! > run/fastcgi.pid
cat > run/nginx.conf <<CONF
pid $top/run/nginx.pid;
error_log $top/run/nginx-error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $top/web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$top/run/nginx.conf"
for i in $(seq 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/Login.aspx && break
    sleep 1
done
echo "Serving http://127.0.0.1:8080/Login.aspx"
