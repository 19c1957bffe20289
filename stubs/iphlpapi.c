/* Stand-in for Windows' IP Helper API (iphlpapi.dll), which Linux lacks: only GetIpNetTable, the one
   function Arp.cs calls. It reads the real ARP table from /proc/net/arp and lays it out as Windows does:
   dwNumEntries, then right after it one MIB_IPNETROW per entry. src/BigBrother.csproj builds it. */
#include <stdio.h>
#include <arpa/inet.h>
#include <net/if.h>

#define ERROR_INSUFFICIENT_BUFFER 122

struct MIB_IPNETROW { int dwIndex, dwPhysAddrLen; unsigned char bPhysAddr[8]; unsigned int dwAddr; int dwType; };

/* Reads up to max rows into rows and returns how many it read; with rows null, counts the table's rows. */
static int ReadArp(struct MIB_IPNETROW *rows, int max)
{
    char line[256], ip[64], mac[64], dev[64];
    unsigned int flags;
    int n = 0;
    FILE *f = fopen("/proc/net/arp", "r");
    if (!f) return 0;
    fgets(line, sizeof line, f); /* header */
    while (fgets(line, sizeof line, f)) {
        if (sscanf(line, "%63s %*x %x %63s %*s %63s", ip, &flags, mac, dev) != 4) continue;
        if (rows) {
            if (n == max) break;
            struct MIB_IPNETROW *r = &rows[n];
            unsigned char *m = r->bPhysAddr;
            r->dwIndex = (int)if_nametoindex(dev);
            r->dwPhysAddrLen = sscanf(mac, "%hhx:%hhx:%hhx:%hhx:%hhx:%hhx", m, m + 1, m + 2, m + 3, m + 4, m + 5);
            m[6] = m[7] = 0;
            inet_pton(AF_INET, ip, &r->dwAddr);
            r->dwType = (flags & 0x4) ? 4 : (flags & 0x2) ? 3 : 2;
        }
        n++;
    }
    fclose(f);
    return n;
}

int GetIpNetTable(void *table, int *size, int order)
{
    int n = ReadArp(NULL, 0);
    int needed = (int)(sizeof(int) + n * sizeof(struct MIB_IPNETROW));
    (void)order;
    if (!table || *size < needed) {
        *size = needed;
        return ERROR_INSUFFICIENT_BUFFER;
    }
    *(int *)table = ReadArp((struct MIB_IPNETROW *)((char *)table + sizeof(int)), n);
    return 0;
}
