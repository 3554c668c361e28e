#!/usr/bin/env bash
# Builds, starts the game-server stand-in in the background, runs the example host on this
# terminal's input, then stops the server.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Client.sln -nologo -v q
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill -TERM $server; wait $server' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll
