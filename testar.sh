#!/usr/bin/env bash
# Sobe o banco stand-in e a API stand-in, compila e roda os testes; ao fim, encerra os dois.
set -euo pipefail
raiz=$(cd "$(dirname "$0")" && pwd)

bash "$raiz/stubs/banco/iniciar.sh"
dotnet build "$raiz/stubs/ApiFenretix/ApiFenretix.csproj" -v q -nologo
(cd "$raiz/stubs/ApiFenretix" && exec dotnet bin/Debug/net10.0/ApiFenretix.dll) &
api=$!
trap 'kill $api 2>/dev/null; kill "$(cat "$raiz/.banco/mariadb.pid")" 2>/dev/null' EXIT
trap 'exit 1' INT TERM

dotnet test "$raiz/tests/worker_rac.Tests/worker_rac.Tests.csproj" "$@"
