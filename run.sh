#!/usr/bin/env bash
# Lanravia 启动脚本
#   ./run.sh start  安装缺少的包、编译、启动 MariaDB / 网址推送替身 / fastcgi-mono-server4 / nginx，前台运行，Ctrl-C 全部停止
#   ./run.sh test   同样启动（后台），运行 dotnet test tests/Lanravia.Tests，再全部停止，返回测试的退出码
# 端口设置：LANRAVIA_PORT（网站）、DB_PORT、FASTCGI_PORT、URLSUBMIT_PORT；全部只监听 127.0.0.1
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
cd "$ROOT"
: "${LANRAVIA_PORT:=8080}" "${DB_PORT:=3306}" "${FASTCGI_PORT:=9000}" "${URLSUBMIT_PORT:=8090}"
export LANRAVIA_PORT DB_PORT FASTCGI_PORT URLSUBMIT_PORT
DATA=$ROOT/.data
RUN=$ROOT/.run
SOCK=$DATA/mysqld.sock
export LANRAVIA_URL="http://127.0.0.1:$LANRAVIA_PORT"
export LANRAVIA_DB="Server=127.0.0.1;Port=$DB_PORT;Database=lanravia;User ID=lanravia;Password=lanravia;CharSet=utf8mb4"
PACKAGES=(mono-complete mono-fastcgi-server4 nginx-light mariadb-server libmono-microsoft-web-infrastructure1.0-cil)
PIDS=()

# 安装缺少的 Debian 包（有缺少时才 apt-get update）
install_missing() {
    local missing=() p
    for p in "${PACKAGES[@]}"; do
        dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q 'install ok installed' || missing+=("$p")
    done
    if ((${#missing[@]})); then
        echo "installing: ${missing[*]}"
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
    fi
}

# 全部停止（倒序）
stop_all() {
    local i
    for ((i = ${#PIDS[@]} - 1; i >= 0; i--)); do
        kill "${PIDS[i]}" 2>/dev/null || true
        wait "${PIDS[i]}" 2>/dev/null || true
    done
    PIDS=()
}

# 等待条件成立，最多 $1 秒
wait_for() {
    local seconds=$1 what=$2
    shift 2
    until "$@"; do
        if ((seconds-- <= 0)); then
            echo "timed out waiting for $what; logs in $RUN:" >&2
            tail -n 30 "$RUN"/*.log "$RUN"/*.out >&2 2>/dev/null || true
            return 1
        fi
        sleep 1
    done
}

start_db() {
    mkdir -p "$DATA"
    if [ ! -d "$DATA/db/mysql" ]; then
        mariadb-install-db --user=root --datadir="$DATA/db" --auth-root-authentication-method=socket >"$RUN/db-install.log" 2>&1
    fi
    mariadbd --no-defaults --user=root --datadir="$DATA/db" --socket="$SOCK" --port="$DB_PORT" --bind-address=127.0.0.1 \
        --skip-name-resolve --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
        --pid-file="$RUN/mariadb.pid" --log-error="$RUN/mariadb.log" &
    PIDS+=($!)
    wait_for 60 MariaDB db_answers
    mariadb --socket="$SOCK" -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS lanravia CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'lanravia'@'127.0.0.1' IDENTIFIED BY 'lanravia';
GRANT ALL PRIVILEGES ON lanravia.* TO 'lanravia'@'127.0.0.1';
SQL
}

# 网址推送替身（stubs/UrlSubmit，尚未编译时跳过）
start_urlsubmit() {
    local exe
    exe=$(find stubs/UrlSubmit -path '*/bin/*' -name '*.exe' 2>/dev/null | head -n 1 || true)
    if [ -z "$exe" ]; then
        echo "URL-submission stand-in not built, skipped"
        return
    fi
    mono "$exe" "$URLSUBMIT_PORT" >"$RUN/urlsubmit.log" 2>&1 &
    PIDS+=($!)
}

start_web() {
    fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" \
        /logfile="$RUN/fastcgi.log" /loglevels=Standard >"$RUN/fastcgi.out" 2>&1 &
    PIDS+=($!)
    mkdir -p "$RUN/nginx"
    cat >"$RUN/nginx.conf" <<EOF
daemon off;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    include /etc/nginx/mime.types;
    default_type application/octet-stream;
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/nginx/body;
    fastcgi_temp_path $RUN/nginx/fastcgi;
    proxy_temp_path $RUN/nginx/proxy;
    scgi_temp_path $RUN/nginx/scgi;
    uwsgi_temp_path $RUN/nginx/uwsgi;
    client_max_body_size 100m;
    # 无请求体（无 Content-Length 也非分块）时 CONTENT_LENGTH 传 0（与 IIS 相同），GET 调用的 [FromBody] 参数为 null，而不是 415
    map "\$content_length\$http_transfer_encoding" \$lanravia_content_length { "" 0; default \$content_length; }
    server {
        listen 127.0.0.1:$LANRAVIA_PORT;
        root $ROOT/src;
        # 与 ASP.NET 一样不对外提供 bin、App_Data
        location ~* ^/(bin|App_Data)/ { return 404; }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param CONTENT_LENGTH \$lanravia_content_length;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            fastcgi_read_timeout 600s;
        }
    }
}
EOF
    nginx -e "$RUN/nginx-error.log" -c "$RUN/nginx.conf" &
    PIDS+=($!)
    # 网站应答（第一次请求会编译 Global.asax 并运行 Application_Start）
    wait_for 300 "the site at $LANRAVIA_URL" site_answers
    echo "site answers at $LANRAVIA_URL/"
}

db_answers() {
    mariadb-admin --socket="$SOCK" -uroot ping --silent >/dev/null 2>&1
}

site_answers() {
    local code
    code=$(curl -s -o /dev/null -w '%{http_code}' --max-time 240 "$LANRAVIA_URL/" || true)
    [[ $code != 000 && $code != 502 && $code != 504 ]]
}

up() {
    install_missing
    dotnet build
    # 后台页面脚本用的 jQuery 来自 npm
    [ -f node_modules/jquery/dist/jquery.min.js ] || npm install --no-audit --no-fund
    cp node_modules/jquery/dist/jquery.min.js src/Content/jquery.min.js
    mkdir -p "$RUN"
    trap 'stop_all' EXIT
    trap 'exit 130' INT TERM
    start_db
    start_urlsubmit
    start_web
}

case "${1:-}" in
start)
    up
    echo "running; Ctrl-C stops everything"
    wait -n "${PIDS[@]}"
    ;;
test)
    up
    rc=0
    dotnet test tests/Lanravia.Tests --no-build 2>&1 | tee "$RUN/test.log" || rc=$?
    # 通用结束行：N passed, N failed, N skipped
    sed -n -E 's/.*Failed: *([0-9]+), Passed: *([0-9]+), Skipped: *([0-9]+).*/\2 passed, \1 failed, \3 skipped/p' "$RUN/test.log"
    exit $rc
    ;;
*)
    echo "usage: $0 start|test" >&2
    exit 2
    ;;
esac
