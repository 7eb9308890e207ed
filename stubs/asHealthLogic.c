/*
 * Stand-in for the native library asHealthLogic, which can't be had here. It keeps reference-counted
 * objects, each with a UTF-16 text (a trust center's name, a key's number, a certificate's subject, an
 * analyzer info line, a filter's value) and, for a collection, a list of items. It offers only what the
 * wrappers call, and what the side that hands objects out (the tests, the example) needs to make them.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct HealthObject
{
	int m_nReferences;
	uint16_t *m_pText;
	struct HealthObject **m_pItems;
	int m_nItems;
} HealthObject;

/* Gives a new object holding a copy of a_pText (none when null), with one reference for the caller. */
HealthObject *HL_Create(const uint16_t *a_pText)
{
	HealthObject *pObject = calloc(1, sizeof *pObject);
	pObject->m_nReferences = 1;
	if (a_pText != NULL)
	{
		size_t nLength = 0;
		while (a_pText[nLength] != 0)
		{
			nLength++;
		}
		pObject->m_pText = memcpy(malloc((nLength + 1) * sizeof *a_pText), a_pText, (nLength + 1) * sizeof *a_pText);
	}
	return pObject;
}

/* Appends a_pItem to the collection, which takes over the caller's reference to it. */
void HL_Add(HealthObject *a_pCollection, HealthObject *a_pItem)
{
	a_pCollection->m_pItems = realloc(a_pCollection->m_pItems, (a_pCollection->m_nItems + 1) * sizeof *a_pCollection->m_pItems);
	a_pCollection->m_pItems[a_pCollection->m_nItems++] = a_pItem;
}

int HL_AddRef(HealthObject *a_pObject)
{
	return ++a_pObject->m_nReferences;
}

/* Gives back one reference and returns how many are left; at none the object gives back its items' references and is freed. */
int HL_Release(HealthObject *a_pObject)
{
	int nLeft = --a_pObject->m_nReferences;
	if (nLeft == 0)
	{
		for (int i = 0; i < a_pObject->m_nItems; i++)
		{
			HL_Release(a_pObject->m_pItems[i]);
		}
		free(a_pObject->m_pItems);
		free(a_pObject->m_pText);
		free(a_pObject);
	}
	return nLeft;
}

int HL_Count(const HealthObject *a_pCollection)
{
	return a_pCollection->m_nItems;
}

/* Gives item a_nIndex of the collection with a reference added for the caller. */
HealthObject *HL_Item(const HealthObject *a_pCollection, int a_nIndex)
{
	HL_AddRef(a_pCollection->m_pItems[a_nIndex]);
	return a_pCollection->m_pItems[a_nIndex];
}

/* Gives the object's zero-terminated text, or null when it has none; it stays valid while the object lives. */
const uint16_t *HL_Text(const HealthObject *a_pObject)
{
	return a_pObject->m_pText;
}
