#!/usr/bin/env bash
# Starts the clinic's server stand-in with its sample data on 127.0.0.1:5080, then the phone
# stand-in against it. The phone takes its commands on standard input; its arguments are passed
# on (--data FOLDER keeps the app's data there instead of ./phone-data).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/../JalbeNex.app.slnx" -nologo -v q > /dev/null
dotnet "$here/ClinicServer/bin/Debug/net10.0/ClinicServer.dll" 5080 "$here/ClinicServer/sample-data.json" &
server=$!
trap 'kill $server' EXIT
until (exec 3<> /dev/tcp/127.0.0.1/5080) 2> /dev/null; do sleep 0.2; done
JALBENEX_REST_URL='http://127.0.0.1:5080/{1}/app/{0}' dotnet "$here/Phone/bin/Debug/net10.0/Phone.dll" "$@"
