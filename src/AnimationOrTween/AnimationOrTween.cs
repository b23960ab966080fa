#if !UNITY_3_5 && !UNITY_FLASH
using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}
	public enum DisableCondition
	{
		DisableAfterReverse		= -1,
		DoNotDisable			= 0,
		DisableAfterForward		= 1,
	}
	public enum Direction
	{
		Reverse = -1,
		Toggle  = 0,
		Forward = 1,
	}
}
#endif
