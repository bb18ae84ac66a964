/* Stand-in for Windows' kernel32.dll: the one import that Program calls, FreeConsole.
   There is no console to detach from here, so it reports success.
   Build: gcc -shared -fPIC -o libkernel32.so kernel32.c, then start the program with
   LD_PRELOAD pointing at libkernel32.so. */
int FreeConsole(void)
{
    return 1;
}
