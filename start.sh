#!/usr/bin/env bash
# The start: builds everything, starts the gym server stand-in on a loopback port, waits for it,
# then runs the app on the phone stand-in against it. Type the phone's commands; "quit" ends both.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-5080}"
dotnet build ZensaLin.slnx -nologo -v q -clp:ErrorsOnly
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls "http://127.0.0.1:$PORT" &
SERVER=$!
trap 'kill $SERVER' EXIT
until curl -sf -o /dev/null "http://127.0.0.1:$PORT/Data/PopulateScheduleClasses"; do sleep 0.5; done
dotnet host/bin/Debug/net10.0/ZensaLin.Host.dll "http://127.0.0.1:$PORT/Data/"
