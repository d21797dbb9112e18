/*
 * An ItemButton subclass that adds no members of its own.
 */
using UnityEngine;

public class ItemButtonExpandable : ItemButton
{
}
