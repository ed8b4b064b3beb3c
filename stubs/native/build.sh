#!/bin/sh
# Builds the stand-in for the Windows DLLs user32.dll and wininet.dll (user32.c) into OUTDIR
# under every name Mono's DllImport probing tries for the code's "user32.dll", "user32",
# "User32.dll" and "wininet.dll" (it drops ".dll" and adds "lib…so"; names are case-sensitive).
# Usage: stubs/native/build.sh OUTDIR   (OUTDIR: the exe folder, or a folder on LD_LIBRARY_PATH)
set -e
out=${1:?usage: $0 OUTDIR}
mkdir -p "$out"
cc -shared -fPIC -O2 -Wall -I/usr/include/mono-2.0 -o "$out/libuser32.so" \
	"$(dirname "$0")/user32.c" -lX11 -lXss -lpthread
ln -sf libuser32.so "$out/libUser32.so"
ln -sf libuser32.so "$out/libwininet.so"
