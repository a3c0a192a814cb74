/*
 * Scales its object on enable and, when a click is released over it, fires the panel-click relay
 * with PT.
 */
using UnityEngine;

public class PanelTracker : MonoBehaviour
{
	public PanelTracker()
	{
	}

	private void OnEnable()
	{
		JMFUtils.autoScale(base.gameObject);
	}

	private void OnMouseUpAsButton()
	{
		JMFRelay.FireOnClickPanel(this.PT);
	}

	public Point PT = default(Point);
}
