/*
 * Shows a blocking overlay while marked network requests run and an error popup when one fails, by
 * listening to the start and finish events of SagaRequestHandler. A counter of visible requests
 * opens the connecting panel on the first start and closes it when the count returns to zero. A
 * failed request is kept so the retry button can restart it, while the restart button loads the
 * login scene instead. The show methods only set visibility flags, and Update fades the connecting
 * panel and the shared overlay toward those flags each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp;

public class UIErrorPanel : MonoBehaviour
{
	public Canvas canvas;
	public CanvasGroup canvasGroup;

	public Image overlay;
	public Text textTooltip;

	public UIPanelRequestError panelNetworkError;
	public UIPanelRequestUpdate panelNetworkUpdate;
	public CanvasGroup panelConnecting;
	/// <summary>
	/// Seconds for a full 0 to 1 fade of the connecting panel; Update divides unscaled frame time
	/// by it, so the default 0.25 fades in over a quarter second.
	/// </summary>
	public float timeConnectingPanelSpeed = 0.25f;
	
	public bool visible;
	private SagaRequest requestWithError;
	/// <summary>
	/// Count of started requests that asked for the overlay and have not yet finished; the panel
	/// closes only when it falls back to zero.
	/// </summary>
	private int visibleRequestsRunning = 0;

	/// <summary>
	/// These three flags are the targets Update fades toward, and the overlay stays up while any of
	/// them is true.
	/// </summary>
	private bool panelConnectingVisible;
	private bool panelNetworkErrorVisible;
	private bool panelNetworkUpdateVisible;

	/// <summary>
	/// Set in Start or by CheckSelf; IsVisible reports false while it is null.
	/// </summary>
	public static UIErrorPanel Current = null;
	
	void Start()
	{
		// The instance survives scene loads, so requests that span a scene change still reach
		// these handlers.
		DontDestroyOnLoad(this);

		Current = this;
		SagaRequestHandler.Instance.OnRequestStarted += OnRequestStarted;
		SagaRequestHandler.Instance.OnRequestFinished += OnRequestFinished;
		
		// The connecting panel stays active at zero alpha, so showing it is only a fade driven by
		// Update.
		panelConnecting.alpha = 0.0f;
		panelConnecting.gameObject.SetActive(true);
		
		setVisible(false);
	}
	
	/// <summary>
	/// Zeroes the running count, hides both the canvas and the connecting panel, and drops any
	/// stored failed request.
	/// </summary>
	public void reset()
	{
		visibleRequestsRunning = 0;
		this.setVisible(false);
		this.showPanelConnecting(false);
		
		requestWithError = null;
	}
	
	private void OnRequestStarted(SagaRequest request)
	{
		GameConsole.LogFormat("Request STARTED {0}\nSTATUS:{1}\nOPTIONS:{2}\nTIME:{3} seconds", 
		                       request.Title, 
		                       request.status, 
		                       request.options,
		                       request._timeRunning);

		//If the component has forced overlay or if the request explicity need to show up
		if(SagaRequestComponent.Current.forceOverlay || (request.options & SagaRequest.Options.Show) != 0)
		{
			// The decrement in OnRequestFinished tests the same condition, so a request counted at
			// start is uncounted when it ends as long as forceOverlay has not changed in between.
			visibleRequestsRunning++;

			//If it is the first request running, then open the progress panel
			if(visibleRequestsRunning == 1)
			{
				setVisible(true);
				showPanelConnecting(true);
			}
		}
	}
	
	private void OnRequestFinished(SagaRequest request)
	{
		GameConsole.LogFormat("Request FINISHED {0}\nSTATUS:{1}\nOPTIONS:{2}\nTIME:{3} seconds", 
		                       request.Title, 
		                       request.status, 
		                       request.options,
		                       request._timeRunning);
		
		//If the component has forced overlay or if the request explicity need to show up
		if(SagaRequestComponent.Current.forceOverlay || (request.options & SagaRequest.Options.Show) != 0)
		{
			visibleRequestsRunning--;
			
			//If all request were finished, close the panel
			if(visibleRequestsRunning == 0)
			{
				showPanelConnecting(false);				
				setVisible(false);
			}
		}

		// A failure reopens the canvas here even if the count check above has just closed it.
		if(request.status == SagaRequest.Status.Failed)
		{
			bool canRetry = false;
			int code = 0;
			var exc = request.getApp42Exception();
			if(exc != null)
			{
				code = exc.GetHttpErrorCode();
			}

			// Retry is offered only when the request has the GiveUp option and its HTTP code is
			// neither 913 nor 880; a request without an App42 exception keeps code 0, so only the
			// option decides.
			canRetry = (request.options & SagaRequest.Options.GiveUp) != 0 && 
						code != 913 && 
						code != 880;
			
			setVisible(true);
			showPanelError(true, request, canRetry);
		}
	}

	public void OnErrorPanelRestart()
	{
		showPanelError(false);
		setVisible(false);
		SceneManager.sharedManager.changeSceneAsync(SceneIDs.Login);
	}
	
	public void OnErrorPanelRetry()
	{
		showPanelError(false);
		setVisible(false);
		// Runs the failed request stored by showPanelError again.
		requestWithError.restart();
	}

	public void OnUpdate()
	{
		Application.OpenURL(string.Format("market://details?id={0}", "com.example.saga"));
	}
	
	/// <summary>
	/// Showing blocks raycasts and pushes a disabled input state under this class name, and hiding
	/// pops the entry under that same name.
	/// </summary>
	public void setVisible(bool value)
	{
		if(value)
		{
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
			
			RInputEnabled.push(false, this.GetType().Name);
		}
		else
		{
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;

			RInputEnabled.pop(this.GetType().Name);
		}
		
		this.visible = value;
	}

	public static bool IsVisible
	{
		get
		{
			if(Current != null)
				return Current.visible;
			
			return false;
		}
	}

	/// <summary>
	/// Picks a random value among language entries matching the tip prefix; with 4 matches,
	/// Random.Range(0, 4) gives an index from 0 to 3. With no matches it falls back to the
	/// connection description text.
	/// </summary>
	string getNextToolTip()
	{
		var keys = LanguageAsset.Instance.findMatchingKeysValues("txt_tip_");
		if(keys.Count > 0)
		{
			return keys[UnityEngine.Random.Range(0, keys.Count)];
        }

		return LocalLang.findTextWithStringId("txt_lb_connection_desc");
	}

	/// <summary>
	/// Only sets the fade target and the tooltip; while UILoadPanel.Current is visible, the
	/// connecting panel is kept hidden.
	/// </summary>
	public void showPanelConnecting(bool value)
	{
		if (value)
		{
			if (!UILoadPanel.Current.visible)
			{
				this.panelConnectingVisible = true;
				this.textTooltip.text = getNextToolTip();
			}
			else
			{
				this.panelConnectingVisible = false;
			}
		}
		else 
		{
			this.panelConnectingVisible = value;
		}
	}
	
	/// <summary>
	/// When showing, request must be non-null because its raw result is read. An App42Exception
	/// HTTP code chooses the message and analytics screen, and any other result gets the generic
	/// failure text.
	/// </summary>
	public void showPanelError(bool value, SagaRequest request = null, bool canRetry = true)
	{
		if (value)
		{
			this.requestWithError = request;
			this.panelNetworkError.gameObject.SetActive(true);
			this.panelNetworkErrorVisible = true;
			
			int code = 0;
			var exc = request.getRawResult() as System.Exception;
			if(exc != null)
			{
				code = exc is App42Exception ? ((App42Exception)exc).GetHttpErrorCode() : 0;
			}

			if(code == 880)
			{
				GoogleAnaliticsComponent.Instance.LogScreen("popUpError-Maintenance");
				this.panelNetworkError.textDescription.text = LocalLang.findTextWithStringId("txt_msg_server_maintenance");
			}
			else if(code == 913)
			{
				GoogleAnaliticsComponent.Instance.LogScreen("popUpError-Repeat");
				this.panelNetworkError.textDescription.text = LocalLang.findTextWithStringId("txt_msg_request_restart");
			}
			else
			{
				GoogleAnaliticsComponent.Instance.LogScreen("popUpError");
				this.panelNetworkError.textDescription.text = LocalLang.findTextWithStringId("txt_msg_request_failure");
			}
			
			this.panelNetworkError.buttonRetry.gameObject.SetActive(canRetry);
		}
		else
		{
			this.panelNetworkError.gameObject.SetActive(false);
			this.panelNetworkErrorVisible = false;
		}
	}

	public void showPanelUpdate(bool value)
	{
		if (value)
		{
			GoogleAnaliticsComponent.Instance.LogScreen("popUpError-Update");
			this.panelNetworkUpdate.textDescription.text = LocalLang.findTextWithStringId("txt_msg_server_update");
			this.panelNetworkUpdate.gameObject.SetActive(true);
			this.panelNetworkUpdateVisible = true;
		}
		else
		{
			this.panelNetworkUpdate.gameObject.SetActive(false);
			this.panelNetworkUpdateVisible = false;
		}
	}

	public static void CheckSelf()
	{
		if(Current == null)
		{
			Current = CreateSelf();
		}
	}
	
	/// <summary>
	/// Returns the UIErrorPanel on the instantiated prefab, or null when the prefab is missing from
	/// Resources.
	/// </summary>
	public static UIErrorPanel CreateSelf()
	{
		var prefab = Resources.Load<GameObject>("_SagaRequestComponent");
		if(prefab)
		{
			GameObject instance = Instantiate(prefab);
			instance.name = "_SagaRequestComponent";
			var comp = instance.GetComponent<UIErrorPanel>();
			
			return comp;
		}
		
		return null;
	}
	
	/// <summary>
	/// Unscaled time keeps the fades running when the time scale is zero.
	/// </summary>
	void Update()
	{
		if (this.panelConnectingVisible)
		{
			if (this.panelConnecting.alpha < 1.0f)
			{
				this.panelConnecting.alpha = Mathf.Clamp01(panelConnecting.alpha + Time.unscaledDeltaTime / timeConnectingPanelSpeed);
			}
		}
		else
		{
			if (this.panelConnecting.alpha > 0.0f)
			{
				this.panelConnecting.alpha = Mathf.Clamp01(panelConnecting.alpha - Time.unscaledDeltaTime / timeConnectingPanelSpeed);
			}
		}

		if (this.panelConnectingVisible || this.panelNetworkErrorVisible || this.panelNetworkUpdateVisible)
		{
			if (this.overlay.color.a < 1.0f)
			{
				// Overlay alpha is capped at 0.5; starting from 0 at the default speed, it reaches
				// the cap after 0.125 seconds.
				this.overlay.color = new Color(this.overlay.color.r, this.overlay.color.g, this.overlay.color.b, Mathf.Clamp(this.overlay.color.a + Time.unscaledDeltaTime / timeConnectingPanelSpeed, 0.0f, 0.5f));
			}
		}
		else
		{
			if (this.overlay.color.a > 0.0f)
			{
				this.overlay.color = new Color(this.overlay.color.r, this.overlay.color.g, this.overlay.color.b, Mathf.Clamp(this.overlay.color.a - Time.unscaledDeltaTime / timeConnectingPanelSpeed, 0.0f, 0.5f));
			}
		}
	}
}
