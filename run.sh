#!/usr/bin/env bash
# ./run.sh       builds the site and serves it at http://127.0.0.1:8080/ until Ctrl-C
# ./run.sh test  builds, serves a fresh copy of the site on ports 8081/9001 and runs the tests
set -e
cd "$(dirname "$0")"
site=$PWD/src/Web_Practice5_Template
dotnet build -v q "$site"

serve() { # site folder, nginx folder, http port, fastcgi port
    mkdir -p "$2/temp"
    sed -e "s/8080/$3/" -e "s/9000/$4/" nginx.conf > "$2/nginx.conf"
    fastcgi-mono-server4 --applications=/:"$1" --socket=tcp:127.0.0.1:$4 & fcgi=$!
    nginx -p "$2" -c "$2/nginx.conf" & web=$!
}

if [ "$1" != test ]; then
    serve "$site" "$site/obj/nginx" 8080 9000
    trap 'kill $fcgi $web' INT TERM
    wait
    exit
fi

tmp=$(mktemp -d)
cp -r "$site" "$tmp/site"
rm -rf "$tmp/site/App_Data"
serve "$tmp/site" "$tmp/nginx" 8081 9001
for i in $(seq 120); do curl -sf -o /dev/null -m 60 http://127.0.0.1:8081/ && break; sleep 1; done
status=0
SITE_URL=http://127.0.0.1:8081/ SITE_DATA=$tmp/site/App_Data dotnet test tests/Web_Practice5_Template.Tests || status=$?
kill $fcgi $web
exit $status
