# make test: builds everything, then runs all tests as root on an X display of its own.
RUNNER = $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
PRELOAD = LD_PRELOAD=$(CURDIR)/stubs/rawsocket.so

build: stubs/rawsocket.so
	dotnet build tests/Tests.csproj

stubs/rawsocket.so: stubs/rawsocket.c
	gcc -shared -fPIC -O2 -o $@ $< -ldl

test: build
	cd tests/bin/Debug/net48 && $(PRELOAD) xvfb-run -a mono $(RUNNER) Tests.dll

.PHONY: build test
