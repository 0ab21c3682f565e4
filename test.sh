#!/bin/bash
# Builds RenmeRa.sln, runs each test assembly with xunit's net48 console runner under mono inside
# xvfb-run (MONO_IOMAP=all, a fresh HOME per run), and prints "N passed, N failed" as its last line.
set -o pipefail
cd "$(dirname "$0")"
if ! dotnet build RenmeRa.sln -nologo -clp:NoSummary -v:q; then
  echo "build failed"; echo "0 passed, 1 failed"; exit 1
fi
passed=0; failed=0
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe 2>/dev/null)
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -f "$dll" ] || continue
  home=$(mktemp -d)
  out=$(mktemp)
  HOME=$home MONO_IOMAP=all timeout 1500 xvfb-run -a mono "$runner" "$dll" -noappdomain -noshadow > "$out" 2>&1
  cat "$out"
  summary=$(grep -E "Total: [0-9]+" "$out" | tail -1)
  if [ -z "$summary" ]; then failed=$((failed+1)); continue; fi
  total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
  errs=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
  fail=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
  skip=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
  passed=$((passed + total - fail - skip)); failed=$((failed + fail + errs))
  rm -rf "$home" "$out"
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
