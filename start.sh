#!/usr/bin/env bash
# Starts the server stand-in, then the player with a scene root (AppMain unless named), which reads
# its commands from standard input. Settings: GAME_SERVER_PORT, SERVER_DATA, UNITY_*_PATH.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/Server -v q -nologo >/dev/null
dotnet build stubs/Player -v q -nologo >/dev/null
port=${GAME_SERVER_PORT:-8765}
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.1; done
export http_proxy=http://127.0.0.1:$port no_proxy=
# the editor project folders the tools save their thumbnails into
mkdir -p "${UNITY_DATA_PATH:-Data}/Photo" "${UNITY_DATA_PATH:-Data}/Animation"
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "${1:-AppMain}"
