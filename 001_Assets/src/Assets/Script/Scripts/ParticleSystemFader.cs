/**
 * ParticleSystemFader.cs
 **/
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemFader : EnvironmentElement 
{
	public float timeTotal; 
	private float elapsedTotal;
	private ParticleSystem system;
	private float defaultEmitRate;
	/// <summary>
	/// 0 fades emission in, 1 holds the full rate, 2 fades out and then deactivates the object.
	/// </summary>
	private int state;

    public override void Start() 
    {
        base.Start();
		system = GetComponent<ParticleSystem>();
		// The rate set on the system at Start is the full rate that both fades move toward or away
		// from.
		defaultEmitRate = system.emissionRate;
    }

	public override void show() 
	{
		base.show();
		if (!gameObject.activeSelf) {
			state = 0;
			elapsedTotal = 0;
			gameObject.SetActive(true);
		}
	}

	public override void hide() 
	{
		base.hide();
		// Starting the fade-out only outside state 2 keeps repeated hide calls from restarting its
		// timer.
		if (gameObject.activeSelf && state != 2) {
			state = 2;
			elapsedTotal = 0;
		}
	}

	void OnEnable()
	{
		elapsedTotal = 0.0f;
		state = 0;
	}

	void FixedUpdate()
	{
		switch (state) {
		case 0: // show
			{
				elapsedTotal += Time.fixedDeltaTime;
				// k is fade progress, e.g. timeTotal 2 with a 0.02 fixed step adds 0.01 per tick
				// and reaches 1 after 100 ticks.
				var k = Mathf.Clamp01(elapsedTotal / this.timeTotal);
				system.emissionRate = Mathf.Lerp(0.0f, defaultEmitRate, k);
				if (k == 1.0f) {
					state = 1;
				}
			}
			break;
		case 2: // hide
			{
				elapsedTotal += Time.fixedDeltaTime;

				var k = Mathf.Clamp01(elapsedTotal / this.timeTotal);
				system.emissionRate = Mathf.Lerp(defaultEmitRate, 0.0f, k);
				if (k == 1.0f) {
					state = 0;
					gameObject.SetActive(false);
				}
			}
			break;
		}
	}
}
