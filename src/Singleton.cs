/*
 * Base class for components meant to exist once per type. SingletonFailure registers the first
 * instance of T in a static dictionary and keeps its GameObject across scene loads. For any later
 * instance it destroys that instance's whole GameObject, and it returns true whenever the caller
 * should stop, including when T is not the subclass's own type. GetInstance returns null until
 * that registration has happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class Singleton<T> : CommonBehaviour where T : CommonBehaviour {

	protected static Dictionary<Type,T> instances = new Dictionary<Type, T>();
	
	public static T GetInstance {
		get {
			var type = typeof(T);
			if (instances.ContainsKey(type)) {
	       		return instances[type];
			}	
			
			return null;
		}
	}

	protected bool SingletonFailure() {
		var type = typeof(T);
		if( (type) != (this.GetType()) ) {
			PrintDebug("Singleton type (" + type + ") is wrong... try extending Singlton<" + this.GetType() + "> instead");
			return true;
		}
		PrintDebug("setting instances[" + this.GetType() + "] to"+ this.name + ">");
		if( instances.ContainsKey(this.GetType())) {
			if(this== instances[this.GetType()]) {
				return false;
			}
			Destroy(this.gameObject);
			return true;
		}		
		DontDestroyOnLoad(this.gameObject);
		instances.Add(this.GetType(),this.GetComponent<T>() );
		return false;
	}
}
