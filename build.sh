#!/usr/bin/env bash
# Builds the library with its stand-ins (stubs/), the tests and the example, then runs the tests
# under Mono and Xvfb. `bash build.sh` builds only; `bash build.sh test` also runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=${MONO_IOMAP:-all}
dotnet build tests/QuasaVan.Tools.Tests/QuasaVan.Tools.Tests.csproj -c Release -nologo -v q
if [ -d examples ]; then
  for p in examples/*/*.csproj; do dotnet build "$p" -c Release -nologo -v q; done
fi
if [ "${1:-}" = test ]; then
  xvfb-run -a dotnet test tests/QuasaVan.Tools.Tests/QuasaVan.Tools.Tests.csproj -c Release --no-build -nologo
fi
