// Stand-in for the maker's PriveLio.ControlCenter.Msg, a message pushed from the maker's control
// center. The game only keeps a list of them (Director.pushMessages), so it carries nothing.
namespace PriveLio.ControlCenter
{
	public sealed class Msg
	{
	}
}
