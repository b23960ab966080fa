// Stand-in for the NGUI user-interface library: widgets keep the values the game gives them (the
// player's `show` prints them), tweens run on Update and report when they end, SpringPanel eases
// its transform to a target, and UIButtonMessage passes a press or click on to its target.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>Sizes a widget to its art, which is missing, so nothing changes.</summary>
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

/// <summary>A text field: what is typed goes into its label.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;

	public string text
	{
		get { return label != null ? label.text : ""; }
		set { if (label != null) label.text = value; }
	}
}

/// <summary>Runs from the frame it is enabled; at the end it stops and sends callWhenFinished to eventReceiver.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;
	bool running;

	void Update()
	{
		if (!running)
		{
			running = true;
			factor = 0f;
		}
		factor = duration > 0f ? Mathf.Min(1f, factor + Time.deltaTime / duration) : 1f;
		OnUpdate(factor);
		if (factor < 1f) return;
		running = false;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

/// <summary>Eases its transform towards target, then switches itself off.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 8f;

	void Update()
	{
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
		if ((target - pos).magnitude < 1f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab under parent, with its local transform reset.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
}

/// <summary>Sends functionName to target, with the button's GameObject as the argument, on its trigger.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease, OnSelect, OnDeselect }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void OnSelect(bool isSelected)
	{
		if (trigger == (isSelected ? Trigger.OnSelect : Trigger.OnDeselect)) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
