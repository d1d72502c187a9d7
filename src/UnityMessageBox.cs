/*
 * Shows queued messages one at a time in a popup box that resizes to fit its text. ShowPopUp
 * appends to a static queue and reactivates the box. Update takes the next message once the
 * current one's time has run out, and hides the GameObject when the queue is empty, which stops
 * Update until the next ShowPopUp.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UnityMessageBox : MonoBehaviour
{
	public Text message;
	public Canvas pCanvas;
	static List<Message> messages = new List<Message>();
	private System.DateTime ShowTime = System.DateTime.Now;
	
	void Start()
	{
		// ShowPopUp reaches the box only through this static reference, which is set when Start
		// runs.
		instance = gameObject;
	}
	
    void Update()
    {
		if(System.DateTime.Now >= ShowTime)
		{
			if(messages.Count <= 0)
			{
				this.gameObject.SetActive(false);
				return;
			}
			else
			{
				// Each message stays up for its own duration, counted from the moment it is taken
				// off the queue.
				ShowTime = System.DateTime.Now.AddSeconds(messages[0].duration);
				message.text = messages[0].text;
				messages.RemoveAt(0);
			}
		}
		
		RectTransform myRT = GetComponent<RectTransform>();
		TextGenerator myText = new TextGenerator();
		TextGenerationSettings set = message.GetGenerationSettings(message.rectTransform.rect.size);
		float height = myText.GetPreferredHeight(message.text, set);
		float width = myText.GetPreferredWidth(message.text, set);
		float canvasWidth = pCanvas.GetComponent<RectTransform>().sizeDelta.x;
		// Caps the text width at 80% of the canvas width. A canvas 1000 wide gives a cap of 800,
		// so text wanting 500 keeps 500, while text wanting 1200 is held to 800.
		float maxWidth = canvasWidth / 10 * 8;
		if(width < maxWidth)
			maxWidth = width;
		
		// The outer box is sized from the text rect as it stood before the line below, adding 10
		// units each way.
		myRT.sizeDelta = new Vector2(message.rectTransform.sizeDelta.x+10, message.rectTransform.sizeDelta.y + 10);
		message.rectTransform.sizeDelta = new Vector2(maxWidth, height);
    }

	public static void ShowPopUp(string text, int showTime)
	{
		messages.Add(new Message(text, showTime));
		if(!instance.activeSelf)
			instance.SetActive(true);
	}

	private static GameObject instance = null;
}

public class Message
{
	public string text;
	public double duration;
	
	public Message(string message, double secunds)
	{
		text = message;
		duration = secunds;
	}
}
