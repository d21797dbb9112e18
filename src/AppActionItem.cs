/*
 * A StoreItem subclass that adds only the public appActionURL string field.
 */
using UnityEngine;

public class AppActionItem : StoreItem
{
	public string appActionURL;

}
