#!/bin/bash
# Installs what the build, the tests and the game need on a new Debian machine; does nothing when all is there.
set -e
PACKAGES="xvfb xauth evilwm libsdl2-2.0-0 libopenal-dev libgl1-mesa-dri libfreeimage-dev ffmpeg fonts-dejavu-core"
MISSING=""
for p in $PACKAGES; do
    dpkg -s "$p" >/dev/null 2>&1 || MISSING="$MISSING $p"
done
SUDO=""
[ "$(id -u)" = 0 ] || SUDO=sudo
if [ -n "$MISSING" ]; then
    $SUDO apt-get update -q
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -q $MISSING
fi
# The content builder looks for mgcb-ffprobe and mgcb-ffmpeg on PATH
for t in ffprobe ffmpeg; do
    command -v "mgcb-$t" >/dev/null || $SUDO ln -s "$(command -v $t)" "/usr/local/bin/mgcb-$t"
done
cd "$(dirname "$0")" && dotnet tool restore
