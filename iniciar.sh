#!/usr/bin/env bash
# Sobe o banco stand-in (MariaDB), a API RES Fenretix stand-in e o worker, este na pasta do seu
# appsettings.json (src/); quando o worker termina, encerra o que subiu.
set -euo pipefail
source "$(dirname "$0")/stubs/iniciar.sh"

cd "$raiz/src"
dotnet run
