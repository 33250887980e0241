/*
 * Supplies the fixed dialogue content. getAnswerText maps each ChatAnswer to its reply line and
 * falls back to "---" for any value not listed. createBookFor fills a person's ChatBook with
 * pages. The book is always cleared first, and only a person whose object name is MickDriver gets
 * pages, so every other person ends up with an empty book.
 */
using UnityEngine;

public class ChatMaster {

	public static void init ()
	{

	}

	public static string getAnswerText (ChatAnswer ca)
	{
		if (ca == ChatAnswer.Yes)	
			return "Yes.";
		if (ca == ChatAnswer.No)	
			return "No Thanks.";
		if (ca == ChatAnswer.SorryNeedToGo)	
			return "Sorry I need to go... repair bicycle.";
		if (ca == ChatAnswer.IWillHelpYou)	
			return "Surely I will help you !";
		if (ca == ChatAnswer.IAcceptThis)	
			return "I accept your offer";
		if (ca == ChatAnswer.Thanks)	
			return "Thanks a lot";
		if (ca == ChatAnswer.PleaseGoOn)	
			return "Please go on... I'm listening";
		if (ca == ChatAnswer.ImAllEars)	
			return "I'm all ears";
		if (ca == ChatAnswer.IAgree)	
			return "I fully agree with you.";
		if (ca == ChatAnswer.DontWorry)	
			return "Don't worry, time will fix this.";
		if (ca == ChatAnswer.WhyNot)	
			return "Why not ?";
		if (ca == ChatAnswer.SureWhyNot)	
			return "Sure, why not !)";
		if (ca == ChatAnswer.IUnderstand)	
			return "I Understand.";
		if (ca == ChatAnswer.Ok)	
			return "Ok.";
		if (ca == ChatAnswer.Sorry)	
			return "Sorry for you";
		if (ca == ChatAnswer.WillBeBack)	
			return "I will be back soon";
		return "---";
	}

	public static void createBookFor (PersonController pc)
	{
		// CHAPTERS: Stories & Questions 
		pc.book.clear ();

		// MickDriver's chat is a linear chain of five pages, p0 to p4. They are created in order,
		// so their ids are 0 to 4, and the third page, p2, is the only question.
		if (pc.name == "MickDriver")
		{
			// PAGES: new ChatPage (id, type) 
			ChatPage p0 = pc.book.addPage (ChatPageType.Story);
			ChatPage p1 = pc.book.addPage (ChatPageType.Story);
			ChatPage p2 = pc.book.addPage (ChatPageType.Question);
			ChatPage p3 = pc.book.addPage (ChatPageType.Story);
			ChatPage p4 = pc.book.addPage (ChatPageType.Story);

			// p0 has no previous page, so setLinks marks it Top, which makes it the story's first
			// page; p4 later becomes End in the same way.
			p0.setLinks (null, p1);
			p0.addText ("Hya Buddy, I'm Mick Driver");
			p0.addText ("and carry a big wish with me, ");
			p0.addText ("but very AFRAID to ask. Really, I");
			p0.addText ("should tell you more about me first...");

			p1.setLinks (p0, p2);
			p1.addText ("I hope you are sitting comfortable -");
			p1.addText ("- ready to hear my Story ?");
			p1.addText ("Ok... it all began in 1975, when I");
			p1.addText ("went to my first Woodstock concert...");
			p1.addText ("but wait !...");

			p2.setLinks (p1, p3);
			p2.addText ("Sorry Pal, I've been such an awful host!");
			p2.addText ("- Would you like to drink something?");
			// All four answers lead to p3, so the choice does not change the path through the
			// book.
			p2.addOption (p3, ChatAnswer.Yes);
			p2.addOption (p3, ChatAnswer.No);
			p2.addOption (p3, ChatAnswer.Thanks);
			p2.addOption (p3, ChatAnswer.SorryNeedToGo);

			p3.setLinks (p2, p4);
			p3.addText ("Dude I like your attitude ;) ..Enjoy!");
			p3.addText ("Before we begin... SORRY a milion times");
			p3.addText ("AGAIN, but could you excuse me");
			p3.addText ("for like TEN minutes ??");

			p4.setLinks (p3, null);
			p4.addText ("I have something in my stove,");
			p4.addText ("almost BURNING I suppose -");
			p4.addText ("- be right back...!");

		}
	}
}
