// Stand-in for BMCommon's promotion planner plan: the game only declares a field of this type and
// never fills or reads it, so it holds nothing.
namespace BMCommon.PromotionPlanner
{
	public class Plan
	{
	}
}
