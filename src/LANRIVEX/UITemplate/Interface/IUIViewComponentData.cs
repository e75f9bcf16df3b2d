/*
 * View component data exposes IsReady so callers can tell whether it is usable yet.
 */
namespace LANRIVEX.UITemplate.Interface{
	public interface IUIViewComponentData {
		bool IsReady{get;}
	}
}
