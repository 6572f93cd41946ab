#!/usr/bin/env bash
# Sobe o banco stand-in (MariaDB), a API RES Fenretix stand-in e o worker, este na pasta do seu
# appsettings.json (src/); quando o worker termina, encerra o que subiu.
set -euo pipefail
raiz=$(cd "$(dirname "$0")" && pwd)

bash "$raiz/stubs/banco/iniciar.sh"
dotnet build "$raiz/stubs/ApiFenretix/ApiFenretix.csproj" -v q -nologo
(cd "$raiz/stubs/ApiFenretix" && exec dotnet bin/Debug/net10.0/ApiFenretix.dll) &
api=$!
trap 'kill $api 2>/dev/null; kill "$(cat "$raiz/.banco/mariadb.pid")" 2>/dev/null' EXIT
trap 'exit 1' INT TERM

cd "$raiz/src"
dotnet run
