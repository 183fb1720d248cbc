/*
 * Loads localized strings for the system language from the Resources XML at
 * texts/values-<code>/strings into parallel ids and values lists. Each key gets an "@" prefix, and
 * literal backslash-n pairs become newlines. Awake then localizes the Autoinit hierarchies. GetLoc
 * maps a key to its text and GetText does the reverse; both scan the lists and return the input on
 * a miss. FormatNum builds comma-grouped numbers in a shared StringBuilder.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;

public class TextManager : MonoBehaviour {
	public static TextManager instance;
	public string Default_language;
	public Transform[] Autoinit;
	
	private StringBuilder builder;
	
	List<string> ids, values;
	
	private bool autoinit_mode;
	
    /// <summary>
    /// Eight languages get fixed codes; any other system language falls back to Default_language.
    /// </summary>
    string getLanguageCode()
    {
	    if (Application.systemLanguage == SystemLanguage.Spanish) return("sp");
	    if (Application.systemLanguage == SystemLanguage.German) return("ge");
	    if (Application.systemLanguage == SystemLanguage.Chinese) return("zn");
	    if (Application.systemLanguage == SystemLanguage.French) return("fr");
	    if (Application.systemLanguage == SystemLanguage.Japanese) return("jp");
	    if (Application.systemLanguage == SystemLanguage.Portuguese) return("po");
	    if (Application.systemLanguage == SystemLanguage.Russian) return("ru");
	    if (Application.systemLanguage == SystemLanguage.Italian) return("it");
		return Default_language;
    }
    
    /// <summary>
    /// Lets callers rerun Awake, which reloads every string and reassigns instance.
    /// </summary>
    public void fakeAwake()
    {
    	Awake();
    }
    
    void Awake () {
    	instance = this;  
    	builder = new StringBuilder(32);
    	builder.EnsureCapacity(32);
    	builder.Capacity = 32;  
    	Debug.Log(Application.systemLanguage.ToString());
		string basedir = "texts/values-"+getLanguageCode()+"/";
		
		string filename = basedir + "strings";
		TextAsset t = (TextAsset) Resources.Load(filename, typeof(TextAsset));
		XmlDocument xmldoc = new XmlDocument();
		xmldoc.LoadXml(t.text);
		// The document's last child node is the element scanned; only its <string> children are
		// kept, and each needs a name attribute.
		XmlNode root = xmldoc.LastChild;
		ids = new List<string>();
		values = new List<string>();
		foreach (XmlNode cn in root.ChildNodes)
   		{
      		string cn_name = cn.LocalName;
      		if (cn_name == "string")
      		{
      			ids.Add("@"+cn.Attributes["name"].Value);
      			string pvalue = cn.InnerText;
      			string value = string.Empty;
      			for (int i=0;i < pvalue.Length;i++)
      			{
      				// The raw text a\nb (backslash and n) becomes a, a newline and b; a lone
      				// backslash at the end is copied as is.
      				if ((i+1 < pvalue.Length) && (pvalue[i] == '\\') && (pvalue[i+1] == 'n'))
      				{
      					value += '\n';
      					i++;
      				}
      				else
      				{
      					value += pvalue[i];
      				}
      			}
      			values.Add(value);
      		}
   		}
   		
   		// Only during this startup pass does Localize shrink characterSize to fit the translated
   		// text.
   		autoinit_mode = true;
   		if ((Autoinit != null) && (Autoinit.Length > 0))
   		{
   			for (int i=0;i < Autoinit.Length;i++)
   			{
   				Localize(Autoinit[i]);
   			}
   		}
   		autoinit_mode = false;
    }
    
    /// <summary>
    /// On duplicate keys the first match wins; an unknown key comes back unchanged.
    /// </summary>
    public string GetLoc(string id)
    {
    	for (int i=0;i < ids.Count;i++)
    	{
    		if (ids[i] == id)
    		{
    			return values[i];
    		}
    	}
    	return id;
    }
    
     public string GetText(string text)
    {
    	for (int i=0;i < values.Count;i++)
    	{
    		if (values[i] == text)
    		{
    			return ids[i];
    		}
    	}
    	return text;
    }
    
    public void Localize(Transform root)
    {
    	TextMesh t = root.GetComponent<TextMesh>();
    	if ((t != null) && !string.IsNullOrEmpty(t.text) && (t.text[0] == '@'))
    	{
    		// The text "@title/10" gives the key "@title" and a size of 10; without a slash, the
    		// size is the raw text length including '@'.
    		string [] parts = t.text.Split('/');
    		float size = t.text.Length;
    		if (parts.Length > 1)
    		{
    			size = int.Parse(parts[1]);
    		}
    		string localized = GetLoc(parts[0]);
    		
    		
    		if (autoinit_mode)
   			{
    			// With size 10 and a 20-character translation, w is 0.5 and characterSize is
    			// halved. Shorter text is capped at 1, so it is never enlarged; an empty
    			// translation gives infinity, which is also capped.
    			float w = size / localized.Length;
    			if (w > 1.0f) w = 1.0f;
	   			t.characterSize *= w;
   			}
	   		
	   	
	   		t.text = localized;
    	}
    	// Children are visited whether or not this node's text changed.
    	for (int i=0;i < root.childCount;i++)
    		Localize(root.GetChild(i));
    }
    
   
    /// <summary>
    /// With 1005, the segment 5 is inserted and padded to "005" because more digits remain, then a
    /// comma and 1 give "1,005". A negative num skips the loop, so only the prefix and postfix
    /// remain.
    /// </summary>
    public string FormatNum(int num, string postfix=null, string prefix=null)
    {
    	builder.Length = 0;
    	if (num == 0)
    	{
    		builder.Append("0");
    	}
    	else
    	{
	    	// num must be >= 0
	    	while (num > 0)
	    	{
	    		int seg = num % 1000;
	    		builder.Insert(0, seg);
	    		num /= 1000;
	    		if (num > 0)
	    		{
	    			if (seg < 10)
		    		{
		    			builder.Insert(0, "00");
		    		}
		    		else if (seg < 100)
		    		{
		    			builder.Insert(0, "0");
		    		}
		    	}
	    		if (num > 0)
	    		{
	    			builder.Insert(0, ",");
	    		}
	    	}
    	}
    	if (prefix != null)
    	{
    		builder.Insert(0, prefix);
    	}
    	if (postfix != null)
    	{
    		builder.Append(postfix);
    	}
    	return builder.ToString();
    }
}
