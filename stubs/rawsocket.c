/* Stand-in for the host: Windows raw IP sockets, for Linux.
 * Loaded with LD_PRELOAD, it turns socket(AF_INET, SOCK_RAW, IPPROTO_IP), which Linux
 * refuses, into socket(AF_INET, SOCK_RAW, IPPROTO_RAW): a socket that sends whole IP
 * packets (header included) and receives the protocol-255 packets sent to the address
 * it is bound to. Every other call goes on unchanged. Needs root (CAP_NET_RAW). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <netinet/in.h>
#include <sys/socket.h>

int socket(int domain, int type, int protocol)
{
    static int (*real_socket)(int, int, int);
    if (!real_socket)
        real_socket = (int (*)(int, int, int))dlsym(RTLD_NEXT, "socket");
    if (domain == AF_INET && (type & 0xf) == SOCK_RAW && protocol == IPPROTO_IP)
        protocol = IPPROTO_RAW;
    return real_socket(domain, type, protocol);
}
