#!/usr/bin/env bash
# The start: the game-server stand-in in the background (serving the host's data folder) on 127.0.0.1:${1:-8085}, then
# the host (example/Host), which starts the game against it and prints the game's log; the server stops with it.
# Arguments after the port go to the host, e.g. --steps start,skip,store,signin,parents,picbook,book or
# --steps start,account,wrongcode,login (README: the steps).
set -e
cd "$(dirname "$0")/../.."
port=${1:-8085}
shift || true
for project in stubs/GameServer/GameServer.csproj example/Host/Host.csproj; do
	out=$(dotnet build "$project" -v q -nologo 2>&1) || { echo "$out"; exit 1; }
done
# its output (the SMS codes it "sends") in a file that the host's login step reads (GAME_SERVER_LOG)
export GAME_SERVER_LOG=$(mktemp)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port" --files example/Host/data > "$GAME_SERVER_LOG" &
trap 'kill $!; rm -f "$GAME_SERVER_LOG"' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
dotnet example/Host/bin/Debug/net10.0/Host.dll --server "http://127.0.0.1:$port" "$@"
