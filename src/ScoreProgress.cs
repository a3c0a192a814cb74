/*
 * Shows the score, a rotating progress mask and up to three stars. It listens to JMFRelay only
 * while enabled. OnGameReady clears the stars, label and rotation, and each score change tweens
 * the mask angle and lights any star whose threshold has been met.
 */
using BMCommon;
using UnityEngine;

public class ScoreProgress : MonoBehaviour
{
	#region EDITOR_ONLY
	[SerializeField]
	private GameObject[] stars;
	[SerializeField]
	private tk2dTextMesh scoreLabel;
	[SerializeField]
	private tk2dUIMask mask;
	[SerializeField]
	private GameObject[] particles;
	#endregion

	void OnEnable()
	{
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnGameStart += OnGameStart;
		JMFRelay.OnChangeScore += OnChangeScore;
	}

	void OnDisable()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnGameStart -= OnGameStart;
		JMFRelay.OnChangeScore -= OnChangeScore;
	}

	private bool[] achievedScores = new bool[3];

	private void OnGameReady()
	{
		achievedScores = new bool[3];
		mask.transform.eulerAngles = Vector3.zero;
		scoreLabel.text = string.Format( "{0}", 0 );
		// particles is indexed with the stars count, so it needs at least as many entries.
		for( int i = 0; i < stars.Length; ++i )
		{
			stars[i].SetActive( false );
			particles[i].SetActive( false );
		}
	}

	private void OnGameStart()
	{
	}

	private void OnChangeScore( long score )
	{
		scoreLabel.text = string.Format( "{0}", score );

		// scoreToReach must hold at least three thresholds, in rising order.
		int[] scoreToReach = JMFUtils.GM.CurrentLevel.scoreToReach;

		int currentStar = 0;

		// currentStar is computed but never read. Stars are lit by the shouldbeDrawnStar flags below.
		if( score > 0 && score <= scoreToReach[0] ) { currentStar = 0; }
		else if( score > scoreToReach[0] && score <= scoreToReach[1] ) { currentStar = 1; }
		else if( score > scoreToReach[1] ) { currentStar = 2; }

		bool[] shouldbeDrawnStar = new bool[3]{ false, false, false };
		if( score >= scoreToReach[0] ) shouldbeDrawnStar[0] = true;
		if( score >= scoreToReach[1] ) shouldbeDrawnStar[1] = true;
		if( score >= scoreToReach[2] ) shouldbeDrawnStar[2] = true;

		// Killing the tween with this id first stops one that is still running, so quick score
		// changes do not fight over the rotation.
		Holoville.HOTween.HOTween.Kill( "progress" );
		// The third threshold maps to 72.4 degrees, and the result is capped at 90. A threshold of
		// 10000 with score 5000 gives 36.2, while score 15000 gives 108.6, which becomes 90.
		float targetAngle = 72.4f / scoreToReach[2] * score;
		if( targetAngle > 90f ) targetAngle = 90f;

		Holoville.HOTween.TweenParms buttonScaleParam 
		= new Holoville.HOTween.TweenParms()
			.Prop("localRotation", new Vector3(
				mask.gameObject.transform.localEulerAngles.x,
				mask.gameObject.transform.localEulerAngles.y,
				targetAngle )
			)
			.Ease(Holoville.HOTween.EaseType.Linear)
			.Id("progress")
			.OnUpdate(()=>
			{
				mask.Build();

				// An active particle marks its star as already lit, so the sound plays once per
				// star until OnGameReady hides them again.
				if( shouldbeDrawnStar[0] && particles[0].activeSelf == false ) 
				{ 
					BMSoundHelper.Play("play_star", false, 1.0f);
					stars[0].SetActive( true ); 
					particles[0].SetActive( true ); 
				}
				if( shouldbeDrawnStar[1] && particles[1].activeSelf == false ) 
				{ 
					BMSoundHelper.Play("play_star", false, 1.0f);
					stars[1].SetActive( true ); 
					particles[1].SetActive( true ); 
				}
				if( shouldbeDrawnStar[2] && particles[2].activeSelf == false ) 
				{  
					BMSoundHelper.Play("play_star", false, 1.0f);
					stars[2].SetActive( true ); 
					particles[2].SetActive( true ); 
				}
			}
		);

		// The rotation runs over 0.3 seconds.
		Holoville.HOTween.HOTween.To (mask.gameObject.transform, 0.3f, buttonScaleParam);
	}
}
