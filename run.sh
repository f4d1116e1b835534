#!/bin/bash
# The README's two commands:
#   bash run.sh test   - builds everything, starts PostgreSQL and the site if they are not up, runs the tests
#   bash run.sh start  - starts PostgreSQL with the schema, then the site on http://127.0.0.1:8080/ (Ctrl+C stops it)
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
SITE="$ROOT/site"
RUN="$ROOT/.run"
export MONO_IOMAP=all

start_db() {
    pg_ctlcluster 15 main start 2>/dev/null || true
    for i in $(seq 1 30); do pg_isready -h 127.0.0.1 -q && break; sleep 1; done
    runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_roles WHERE rolname='enterprise'" | grep -q 1 \
        || runuser -u postgres -- psql -qc "CREATE ROLE enterprise LOGIN PASSWORD 'enterprise'"
    runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_database WHERE datname='enterprise'" | grep -q 1 \
        || runuser -u postgres -- createdb -O enterprise enterprise
    PGPASSWORD=enterprise PGOPTIONS='-c client_min_messages=warning' psql -q -h 127.0.0.1 -U enterprise -d enterprise -v ON_ERROR_STOP=1 -f "$ROOT/MineRo/schema.sql"
}

build() {
    (cd "$ROOT" && dotnet build Reporting.slnx -c Release -nologo -v q)
    (cd "$ROOT" && [ -d node_modules/jquery ] || npm install --no-audit --no-fund --silent)
    rm -rf "$SITE" && mkdir -p "$SITE/bin" "$SITE/Scripts" "$SITE/TempDownload" "$SITE/CReports/TelerikReports"
    cp "$ROOT"/host/Global.asax "$ROOT"/host/Web.config "$SITE"/
    cp "$ROOT"/host/bin/Release/net48/*.dll "$SITE"/bin/
    for area in RALBEVIO NORRATIX; do
        mkdir -p "$SITE/Areas/$area"
        (cd "$ROOT/$area" && tar --exclude=bin --exclude=obj -cf - .) | tar -xf - -C "$SITE/Areas/$area"
    done
    mkdir -p "$SITE/IxveMex/FentaDex" "$SITE/Areas/RALBEVIO/ReportViewer/js"
    cp "$ROOT"/PelteZa/IxveMex/FentaDex/ReportComposer.svc "$SITE"/IxveMex/FentaDex/
    cp "$ROOT"/stubs/ReportViewer/js/*.js "$SITE"/Areas/RALBEVIO/ReportViewer/js/
    cp "$ROOT"/node_modules/jquery/dist/jquery.min.js "$SITE"/Scripts/
}

start_site() {
    mkdir -p "$RUN"
    sed "s#@SITE@#$SITE#g; s#@RUN@#$RUN#g" "$ROOT/host/nginx.conf" > "$RUN/nginx.conf"
    (cd "$SITE" && exec fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1) &
    echo $! > "$RUN/fastcgi.pid"
    nginx -c "$RUN/nginx.conf"
    for i in $(seq 1 60); do curl -s -o /dev/null http://127.0.0.1:8080/NORRATIX/ReportCom/Index && break; sleep 1; done
}

stop_site() {
    kill "$(cat "$RUN/nginx.pid" 2>/dev/null)" 2>/dev/null || true
    kill "$(cat "$RUN/fastcgi.pid" 2>/dev/null)" 2>/dev/null || true
}

case "$1" in
    test)
        start_db
        build
        STARTED=
        if ! curl -s -o /dev/null http://127.0.0.1:8080/; then start_site; STARTED=1; fi
        set +e
        (cd "$ROOT" && dotnet test tests/tests.csproj -c Release -nologo)
        rc=$?
        [ -n "$STARTED" ] && stop_site
        exit $rc
        ;;
    start)
        start_db
        build
        trap stop_site EXIT
        trap "exit 130" INT TERM
        start_site
        echo "Site on http://127.0.0.1:8080/ - Ctrl+C stops it"
        wait
        ;;
    *)
        echo "usage: bash run.sh test|start"; exit 2;;
esac
