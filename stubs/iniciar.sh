# Sobe os dois stand-ins, o banco (stubs/banco) e a API RES Fenretix (stubs/ApiFenretix), e os
# encerra quando o script que carrega este arquivo (source) termina. Usado por iniciar.sh e testar.sh.
raiz=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)

bash "$raiz/stubs/banco/iniciar.sh"
dotnet build "$raiz/stubs/ApiFenretix/ApiFenretix.csproj" -v q -nologo
(cd "$raiz/stubs/ApiFenretix" && exec dotnet bin/Debug/net10.0/ApiFenretix.dll) &
api=$!
trap 'kill $api "$(cat "$raiz/.banco/mariadb.pid")" 2>/dev/null || true' EXIT
trap 'exit 1' INT TERM
