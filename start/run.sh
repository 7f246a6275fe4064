# The host example doing Unity's part, with its servers: starts the content server and the game/rating server
# stand-ins, runs the game for SECONDS (`bash start/run.sh SECONDS [--multiplayer]`) and stops them again.
set -euo pipefail
[ $# -ge 1 ] || { echo "usage: bash start/run.sh SECONDS [--multiplayer]" >&2; exit 2; }
cd "$(dirname "${BASH_SOURCE[0]}")/.."
logs="$(mktemp -d "${TMPDIR:-/tmp}/survival-run.XXXXXX")"
groups=()
# Each stand-in runs in its own process group (setsid), so stopping it also stops what `dotnet run` started.
stop() { for g in "${groups[@]}"; do kill -- "-$g" 2>/dev/null || true; done; }
trap stop EXIT

# Waits up to $2 seconds for the command $3... to succeed while process group $1 is alive.
await() {
	local group=$1 limit=$2; shift 2
	for ((i = 0; i < limit * 5; i++)); do
		kill -0 "$group" 2>/dev/null || return 1
		"$@" && return 0
		sleep 0.2
	done
	return 1
}
listening() { [ "$(grep -c '^listening' "$logs/server.log")" -ge 2 ]; }

setsid python3 -m http.server 8080 --bind 127.0.0.1 --directory stubs/Content >"$logs/content.log" 2>&1 &
groups+=($!)
setsid dotnet run --project stubs/GameServer -- 7001 7002 >"$logs/server.log" 2>&1 &
groups+=($!)
await "${groups[0]}" 30 curl -sf -o /dev/null http://127.0.0.1:8080/ContentManagerConfig.txt \
	|| { echo "content server did not start, see $logs/content.log" >&2; cat "$logs/content.log" >&2; exit 1; }
await "${groups[1]}" 180 listening \
	|| { echo "game server did not start, see $logs/server.log" >&2; cat "$logs/server.log" >&2; exit 1; }
echo "[run] content server on 127.0.0.1:8080, game and rating servers on 127.0.0.1:7001 and 7002; their logs in $logs"
dotnet run --project start -- "$@"
