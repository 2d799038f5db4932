/*
 * Stand-in for the Windows C runtime and KERNEL32 entries that the module imports; Program.exe.config
 * maps msvcrt.dll and KERNEL32.dll to this library, and the libc functions (memmove, atoi ...)
 * resolve through it.
 *
 * new and delete hand out blocks of one region mapped below 2 GB, because the module keeps
 * addresses in 32-bit fields. Freed blocks are kept in a list and handed out again.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <time.h>
#include <unistd.h>

#define REGION_SIZE ((size_t)256 << 20)

/* Each block starts with this header; the caller gets the bytes after it. */
typedef struct Block
{
    size_t size;
    struct Block *next;
} Block;

static char *regionTop;
static char *regionEnd;
static Block *freeBlocks;
static pthread_mutex_t heapLock = PTHREAD_MUTEX_INITIALIZER;
static uintptr_t pointerCookie;

static int mapRegion(void)
{
    for (uintptr_t hint = 0x10000000u; hint + REGION_SIZE <= 0x80000000u; hint += REGION_SIZE)
    {
        void *region = mmap((void *)hint, REGION_SIZE, PROT_READ | PROT_WRITE,
                            MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0);
        if (region == (void *)hint)
        {
            regionTop = region;
            regionEnd = regionTop + REGION_SIZE;
            return 1;
        }
        if (region != MAP_FAILED)
        {
            munmap(region, REGION_SIZE);
        }
    }
    return 0;
}

void *new(unsigned size)
{
    size_t rounded = ((size_t)size + 15u) & ~(size_t)15u;
    Block *block = NULL;
    pthread_mutex_lock(&heapLock);
    for (Block **link = &freeBlocks; *link != NULL; link = &(*link)->next)
    {
        if ((*link)->size >= rounded)
        {
            block = *link;
            *link = block->next;
            break;
        }
    }
    if (block == NULL && (regionTop != NULL || mapRegion()) && (size_t)(regionEnd - regionTop) >= sizeof(Block) + rounded)
    {
        block = (Block *)regionTop;
        block->size = rounded;
        regionTop += sizeof(Block) + rounded;
    }
    pthread_mutex_unlock(&heapLock);
    return block != NULL ? block + 1 : NULL;
}

void delete(void *pointer)
{
    if (pointer == NULL)
    {
        return;
    }
    Block *block = (Block *)pointer - 1;
    pthread_mutex_lock(&heapLock);
    block->next = freeBlocks;
    freeBlocks = block;
    pthread_mutex_unlock(&heapLock);
}

__attribute__((constructor)) static void makeCookie(void)
{
    struct timespec now;
    clock_gettime(CLOCK_REALTIME, &now);
    pointerCookie = ((uintptr_t)now.tv_nsec << 20) ^ (uintptr_t)now.tv_sec ^ ((uintptr_t)getpid() << 40) ^ (uintptr_t)&now;
}

void *EncodePointer(void *pointer)
{
    return (void *)((uintptr_t)pointer ^ pointerCookie);
}

void *DecodePointer(void *pointer)
{
    return (void *)((uintptr_t)pointer ^ pointerCookie);
}

static void fail(const char *error, const char *message)
{
    fprintf(stderr, "%s: %s\n", error, message != NULL ? message : "");
    abort();
}

void throwBadAlloc(void)
{
    fail("bad allocation", NULL);
}

void throwLengthError(const char *message)
{
    fail("length error", message);
}

void throwOutOfRange(const char *message)
{
    fail("out of range", message);
}

void throwInvalidArgument(const char *message)
{
    fail("invalid argument", message);
}

void _invalid_parameter_noinfo_noreturn(void)
{
    fail("invalid parameter", NULL);
}
