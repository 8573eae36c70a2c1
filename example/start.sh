#!/usr/bin/env bash
# The start: builds, starts the server stand-in with SCRIPT (its frames go to /tmp/server.log),
# waits until it listens, runs the example on this terminal and stops the server when it ends.
# example/start.sh [SCRIPT]   (default example/scripts/round.txt)
set -e
cd "$(dirname "$0")/.."
dotnet build example -v q -nologo
dotnet build stubs/GameServer -v q -nologo
: > /tmp/server.log
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "${1:-example/scripts/round.txt}" --files example/files < /dev/null >> /tmp/server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until grep -q "game server stand-in on" /tmp/server.log; do
  kill -0 $server 2>/dev/null || { cat /tmp/server.log; exit 1; }
  sleep 0.2
done
dotnet run --project example --no-build
