/*
 * Holds a person's conversation as a list of pages, with pid marking the current page. addPage
 * numbers each new page with the list count, so a page's pid equals its index, and getCurrentPage
 * and addText index straight into the list. setLinks joins pages into a prev/next chain and gives
 * each page its position in that chain. Question pages carry numbered options that point at
 * follow-up pages. The is... predicates combine type and position, and they log the check that
 * matched when the static debug flag is on.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChatBook 
{
	public int pid = 0;
	public List<ChatPage> pages;

	public static bool debug = false;

	public ChatBook ()
	{
		pages = new List <ChatPage> ();
		clear ();
	}

	public void clear ()
	{
		pid = 0;
		pages.Clear ();
	}

	public void gotoPageStart ()
	{
		// Needs at least one page: on an empty book, reading pages[0] throws before gotoPage's
		// null check is reached.
		gotoPage (pages[0]);
	}

	public void gotoPage (ChatPage page)
	{
		if (page != null) 
		{
			this.pid = page.pid;
		} else 
		{
			Debug.LogError ("ChatBook.gotoPage() Null-Page called !");
		}
	}

	public ChatPage addPage (ChatPageType ptype)
	{
		ChatPage page = new ChatPage (pages.Count, ptype);
		pages.Add (page);
		return page;
	}

	public ChatPage getCurrentPage ()
	{
		return pages [pid];
	}

	public void addText (int pi, string t)
	{
		pages [pi].text.Add (t);
	}
}

public class ChatPage
{
	public ChatPage	prev, next;
	public int pid;
	public ChatPagePos pos;
	public ChatPageType type;
	public List <string> text;
	public List <ChatOption> options;

	public ChatPage (int pid, ChatPageType ptype)
	{
		this.pid = pid;
		this.prev = null;
		this.next = null;
		this.pos = ChatPagePos.None;
		this.type = ptype;
		this.text = new List <string> ();
		this.options = new List <ChatOption> ();
	}
		
	public void addText (string t)
	{
		text.Add (t);
	}

	public void setLinks (ChatPage prev, ChatPage next)
	{
		this.prev = prev;
		this.next = next;

		// A page with neither link keeps its earlier position, which is None for a fresh page.
		if (prev == null & next != null) pos = ChatPagePos.Top;
		if (prev != null & next != null) pos = ChatPagePos.Mid;
		if (prev != null & next == null) pos = ChatPagePos.End;
	}

	public void addOption (ChatPage next, ChatAnswer ca)
	{
		ChatOption option = new ChatOption (options.Count, next, ca);
		options.Add (option);
	}

	public bool assumeType (GameObject go, bool ok)
	{
		if (!ok) { 
			Debug.LogError (go.name + ": ChatPage has unexpected type !"); 
		}
		return ok;
	}

	// Story

	public bool isStoryFirst ()
	{
		return checkDebug ((type == ChatPageType.Story & pos == ChatPagePos.Top), "isStoryFirst");
	}

	public bool isStoryFinal ()
	{
		return checkDebug ((type == ChatPageType.Story & pos == ChatPagePos.End), "isStoryFinal");
	}

	public bool isStoryFollow ()
	{
		return checkDebug ((type == ChatPageType.Story & pos != ChatPagePos.Top), "isStoryFollow");
	}

	public bool isStoryNotEnd ()
	{
		return checkDebug ((type == ChatPageType.Story & pos != ChatPagePos.End), "isStoryNotEnd");
	}

	public bool isQuestion()
	{
		return checkDebug ((type == ChatPageType.Question), "isQuestion");
	}

	private bool checkDebug (bool condition, string ctext)
	{
		// Only checks that match are logged, so a false result stays silent.
		if (condition & ChatBook.debug) {
			Debug.Log ("ChatPage: " + ctext);
		}
		return condition;
	}
}

public class ChatOption
{
	public int oid;
	public ChatPage next;
	public ChatAnswer answer;

	public ChatOption (int oid, ChatPage next, ChatAnswer answer)
	{
		this.oid = oid;
		this.next = next;
		this.answer = answer;
	}
}
