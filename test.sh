#!/usr/bin/env bash
# Builds Home.sln and runs every test project; ends with one line "N passed, N failed".
set -u
cd "$(dirname "$0")"
if ! command -v mono >/dev/null 2>&1 || ! command -v xvfb-run >/dev/null 2>&1; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb || exit 1
fi
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build Home.sln -nologo -v q -clp:ErrorsOnly || exit 1
log=$(mktemp)
rc=0
# One test project at a time, each with its own X server: GUI tests share no display.
# A run whose X server could not be opened (a display number taken by another X server at the
# same moment) is run once more.
for proj in $(dotnet sln Home.sln list | grep '^tests/'); do
  out=$(xvfb-run -a dotnet test "$proj" --no-build -nologo 2>&1); prc=$?
  if [ "$prc" -ne 0 ] && grep -q "Could not open display" <<<"$out"; then
    out=$(xvfb-run -a dotnet test "$proj" --no-build -nologo 2>&1); prc=$?
  fi
  printf '%s\n' "$out" | tee -a "$log"
  [ "$prc" -eq 0 ] || rc=1
done
passed=$(grep -oE "Passed: +[0-9]+" "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE "Failed: +[0-9]+" "$log" | awk '{s+=$2} END {print s+0}')
echo "${passed:-0} passed, ${failed:-0} failed"
rm -f "$log"
[ "$rc" -eq 0 ] && [ "${failed:-0}" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
