#!/usr/bin/env bash
# The start: the back-end stand-in (stubs/Server, 127.0.0.1:5080) in the background, then the phone
# (stubs/Device) with the app; type commands at the device's prompt. Arguments go to the device
# (--data DIR, --extra KEY=VALUE ...).
set -e
cd "$(dirname "$0")"
dotnet build PCVC.sln -v q -nologo > /dev/null
dotnet run --project stubs/Server --no-build &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 3
dotnet run --project stubs/Device --no-build -- "$@"
