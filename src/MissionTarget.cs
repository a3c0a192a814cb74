/*
 * Mission target widget whose jam bar grows as the remaining count falls; Init resets the bar,
 * label, balloon and transform.
 */
using UnityEngine;
using Holoville.HOTween;

public class MissionTarget : MonoBehaviour
{
	public tk2dSprite item;
	public tk2dSprite sticker;
	public tk2dSlicedSprite jam;
	public tk2dTextMesh count;
	public GameObject balloon;

	int collect;
	int full;
	public int CollectCount { get; set; }



	public void Init()
	{
		count.gameObject.SetActive( true );
		balloon.gameObject.SetActive( true );
		jam.dimensions = new Vector2( 100, 32f );
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	public void UpdateJam( string count )
	{
		// The argument is the remaining count. With CollectCount 10 and 4 left, the height is
		// 61/10 × 6 + 32 = 68.6, and it caps at 93 when nothing remains.
		int collectionCount = int.Parse(count);

		float maxCollection= (float)CollectCount;
		float tempCollect = maxCollection - collectionCount;

		float addPortion = (float)61/maxCollection;

		float resultCollect = ((float)addPortion * (float)tempCollect) + 32f;

		if(resultCollect >= 93f || collectionCount <= 0)
		{
			resultCollect = 93f;
		}

		Vector2 length = new Vector2( 100, resultCollect);
		
		HOTween.To( jam, 0.2f, new TweenParms().Prop( "dimensions", length ).Ease(EaseType.Linear) );
	}
}
