/*
 * Stand-in for bgr_shared.dll, the product's native image engine, which cannot be had here.
 * It holds only BGR_ReleaseString, through which BGRBase.getStringFromIntPtr hands back every
 * string that comes from the engine. The rest of the engine is reached only through WPF-bound
 * code and is not here.
 */
#include <stdlib.h>

void BGR_ReleaseString(void* pObject)
{
    free(pObject);
}
