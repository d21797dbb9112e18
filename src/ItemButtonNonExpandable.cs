/*
 * An ItemButtonWithNonBuyable subclass that adds no members of its own.
 */
using UnityEngine;

public class ItemButtonNonExpandable : ItemButtonWithNonBuyable
{
}
