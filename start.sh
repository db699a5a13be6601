#!/usr/bin/env bash
# Starts the installer (built by the README's build) on the stand-ins of stubs/: a registry that
# points at the Paint.NET stand-in's folder, and the update site reached through http_proxy.
# Its arguments go to Install.exe. UPDATE_SITE_PORT sets the site's port (8765).
here=$(cd "$(dirname "$0")" && pwd)
port=${UPDATE_SITE_PORT:-8765}
registry=$(mktemp -d)
mkdir -p "$registry/LocalMachine/software/paint.net"
printf '<values><value name="TARGETDIR" type="string">%s</value></values>\n' "$here/stubs/PaintDotNet/bin/Debug/net48" > "$registry/LocalMachine/software/paint.net/values.xml"
python3 "$here/stubs/update-site/server.py" "$port" "$here/stubs/update-site" &
site=$!
trap 'kill $site; rm -rf "$registry"' EXIT
until (: > "/dev/tcp/127.0.0.1/$port") 2> /dev/null; do kill -0 $site 2> /dev/null || exit 1; sleep 0.1; done
MONO_IOMAP=all MONO_REGISTRY_PATH="$registry" http_proxy="http://127.0.0.1:$port" mono "$here/src/bin/Debug/net48/Install.exe" "$@"
