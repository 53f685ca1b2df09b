#!/usr/bin/env bash
# Builds, starts the stand-ins (servers, breaker bus, on-screen keyboard) and the player at SceneLogin.
# Typed commands are read from standard input; the stand-ins end when the player quits.
set -euo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$root/Campus.slnx" -v q -nologo >&2
port="${CAMPUS_PORT:-18080}"
run="$root/data/run"
mkdir -p "$run" "$root/data/server"
export CAMPUS_DATA_DIR="${CAMPUS_DATA_DIR:-$root/data/persistent}"
export CAMPUS_OUTSIDE_HOST="http://127.0.0.1:$port"
export CAMPUS_PRIVATE_KEY="$root/data/server/keys/app_private.xml"
export CAMPUS_PUBLIC_KEY="$root/data/server/keys/server_public.xml"
export PATH="$root/stubs/osk:$PATH"
pids=()
cleanup() { for p in "${pids[@]}"; do kill -- "$p" 2>/dev/null || true; done; }
trap cleanup EXIT
socat pty,raw,echo=0,link="$run/COM3" pty,raw,echo=0,link="$run/bus" 2>/dev/null & pids+=($!)
for _ in $(seq 50); do [ -e "$run/bus" ] && break; sleep 0.1; done
dotnet "$root/stubs/Servers/bin/Debug/net10.0/Servers.dll" --port "$port" --data "$root/data/server" --pty "$run/bus" >"$run/server.log" 2>&1 & pids+=($!)
for _ in $(seq 100); do grep -q ready "$run/server.log" 2>/dev/null && break; sleep 0.1; done
cd "$run"
# The player runs in a process group of its own, so the osk stand-ins it starts end with it.
setsid dotnet "$root/example/bin/Debug/net10.0/example.dll" 0<&0 & app=$!; pids+=("-$app")
wait "$app"
