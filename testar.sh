#!/usr/bin/env bash
# Sobe o banco stand-in e a API stand-in, compila e roda os testes; ao fim, encerra os dois.
set -euo pipefail
source "$(dirname "$0")/stubs/iniciar.sh"

dotnet test "$raiz/tests/worker_rac.Tests/worker_rac.Tests.csproj" "$@"
