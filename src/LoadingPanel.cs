using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// This is the central node for the loading functionality. It counts running operations and drives the LoadingScript display.
/// If an operation runs longer than the timeout, a touch ends the loading state.
/// </summary>

public class LoadingPanel: MonoBehaviour {
    /// <summary>
    /// Shared between an operation's runner and its timeout watcher so the watcher can see
    /// completion.
    /// </summary>
    private class OperationStatus
    {
        public bool isCompleted = false;
    }

    public enum Style {
        Splash,
        Ads
    }

	/// <summary>
	/// Seconds an operation may run before a touch may end the loading state.
	/// </summary>
	const float OPERATION_TIMEOUT = 8;
	public static LoadingPanel instance;
    public Action OnLoadingBegin = () => { };
    public Action OnLoadingFinish = () => { };

	int loadingOperations = 0;
	int touchKills = 0;
	bool ignoreNextOnEnable = false;
	bool touchKillsLoading = false;

    public MonoBehaviour[] splashStyleBehaviours;
    public MonoBehaviour[] adsStyleBehaviours;

    void Awake() {
		instance = this;
        ChangeStyle( Style.Splash );
	}
	void OnEnable() {
	}

	void Update() {
		// After a timeout, one touch drains every counted operation, hiding the loading display
		// and calling OnLoadingFinish once; those operations no longer count when they finish.
		if(touchKillsLoading && Input.touchCount > 0) {
			touchKills++;
			while(loadingOperations > 0) {
				DecrementOperations();
			}
		}
	}

	public void ChangeStyle( Style newStyle ) {
        foreach( MonoBehaviour behaviour in splashStyleBehaviours ) {
            behaviour.enabled = (newStyle == Style.Splash);
        }

        foreach( MonoBehaviour behaviour in adsStyleBehaviours ) {
            behaviour.enabled = (newStyle == Style.Ads);
        }
    }

	public void ShowWithOperation( IEnumerator operation ) {
		if (!gameObject.active) {
			ignoreNextOnEnable = true;
			gameObject.SetActive(true);
			Singleton<LoadingScript>.GetInstance.LoadSplash(true);
		}

		OperationStatus status = new OperationStatus();
		SafeCoroutineRunner.instance.StartCoroutine(RunOperation(operation, status));
		SafeCoroutineRunner.instance.StartCoroutine(EnsureOperationQuits(status));
	}

	void IncrementOperations() {
		loadingOperations++;
	
		// Only the transition from zero to one shows the display and raises OnLoadingBegin; nested
		// operations only add to the count.
		if(loadingOperations == 1) {
            Singleton<LoadingScript>.GetInstance.Display( true );
            OnLoadingBegin.Invoke();
        }
	}

	void DecrementOperations() {
		loadingOperations--;

		if( loadingOperations == 0 ) {
			touchKillsLoading = false;
            Singleton<LoadingScript>.GetInstance.Display( false );
			if( OnLoadingFinish != null ) {
				OnLoadingFinish.Invoke();
			}
		} else if( loadingOperations < 0 ) {
			loadingOperations = 0;
		}
	}
	
	//This coroutine handles the Begin/End counting as well as the actual operation.
	IEnumerator RunOperation(IEnumerator operation, OperationStatus status) {
		int kills = touchKills;
		IncrementOperations();
		yield return StartCoroutine(operation);

		status.isCompleted = true;
		if(kills == touchKills) {
			DecrementOperations();
		}
	}

	//Ensures that no operation (Coroutine) lasts longer than OPERATION_TIMEOUT. If it does, touch kills the loading state.
	IEnumerator EnsureOperationQuits(OperationStatus status) {
		float startTime = Time.realtimeSinceStartup;

		// Uses real time, so a zero timeScale does not stall the timeout.
		while(Mathf.Abs(Time.realtimeSinceStartup - startTime) < OPERATION_TIMEOUT) {
			yield return null;
		}

		if(!status.isCompleted) {
			touchKillsLoading = true;
		}
	}

}
