#!/usr/bin/env bash
# Builds the library with its stand-ins (stubs/), the tests and the example, then runs the tests
# under Mono and Xvfb. `bash build.sh` builds only; `bash build.sh test` also runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/QuasaVan.Tools.Tests/QuasaVan.Tools.Tests.csproj -c Release -nologo -v q
if [ -d examples ]; then
  for p in examples/*/*.csproj; do dotnet build "$p" -c Release -nologo -v q; done
fi
if [ "${1:-}" = test ]; then
  out=$(mktemp)
  status=0
  xvfb-run -a dotnet test tests/QuasaVan.Tools.Tests/QuasaVan.Tools.Tests.csproj -c Release --no-build -nologo | tee "$out" || status=$?
  # The plain closing line: "N passed, N failed".
  sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\),.*/tests: \2 passed, \1 failed/p' "$out" | tail -n 1
  rm -f "$out"
  exit $status
fi
