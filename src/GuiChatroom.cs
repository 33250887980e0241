/*
 * Runs a chat dialogue as a small state machine over four bubble panels: a speaker bubble for the
 * person's lines, a browser with left and right buttons, an options bubble of answer buttons, and
 * an answer bubble that echoes the chosen reply. updateFrame invokes flow.method() every frame.
 * Each flowX handler follows one pattern: it does its setup once when flow.enters() reports an
 * entry, and it moves on when flow.leaves() reports a requested leave. setBrowse turns browse
 * input into ChatBook page changes and state requests. init must run before startChat, after which
 * the flow cycles PersonSpeaks, PlayerChooses and PlayerAnswers until a final story page ends the
 * chat.
 */
using UnityEngine;

public class GuiChatroom : MonoBehaviour {
	public GameObject bubbleSpeaker;
	public GameObject bubbleBrowser;
	public GameObject bubbleOptions;
	public GameObject bubbleAnswer;
	public GuiBubbleSpeaker	speaker;
	public GuiBubbleBrowser	browser;
	public GuiBubbleOptions	options;
	public GuiBubbleAnswer	answer;
	public int animate;
	public ChatBook cbook;
	/// <summary>
	/// Holds the current ChatFlow state plus the enter and leave flags that the flow handlers poll.
	/// </summary>
	public StateMaker<ChatFlow> flow = new StateMaker<ChatFlow>();
	// Use this for initialization
	public void init(){
		speaker = new GuiBubbleSpeaker(bubbleSpeaker);
		browser = new GuiBubbleBrowser(bubbleBrowser);
		options = new GuiBubbleOptions(bubbleOptions);
		answer = new GuiBubbleAnswer(bubbleAnswer);
		animate = 0;
		// All four bubbles start hidden; each flow state later shows only the bubbles it needs.
		activate(0,0,0,0);
		flow.debug = false;
		enterFlowState(ChatFlow.Disabled);
	}

	public void startChat(){
		animate = 0;
		// The book comes from whichever person PersonsMaster reports as current, so that person
		// has to be set before a chat starts.
		cbook = PersonsMaster.getCurrentPerson().book;
		enterFlowState(ChatFlow.ChatStart);
	}

	// Update is called once per frame
	public void updateFrame () {
		flow.method();
		// animate is 1 only between ChatStart and ChatEnd; outside that span no alpha or typing
		// animation runs.
		if(animate>0)animateBubbles();
	}

	// dieseFlow handling

	public void flowDisabled(){
	}

	public void flowChatStart(){
		if(flow.enters()){
			animate = 1;
			// Only the browser is shown at first; the speaker bubble is activated later, in
			// PersonSpeaks.
			activate(0,1,0,0);
			cbook.gotoPageStart();
			enterFlowState(ChatFlow.PersonSpeaks);
		}
	}

	public void flowPersonSpeaks(){
		if(flow.enters()){
			speaker.activate(1);
			speaker.reloadLines(cbook);
			// The area fades from alpha 0 to 1 at speed 2. Each line's typing starts 0.7 behind
			// the previous line, so the lines appear one after another.
			speaker.setAreaBlending(0.0f,1.0f,2.0f,true);
			speaker.setLineTyping(0.0f,0.7f,1.8f,true);
			// resize has to run before placeLines, because headOffsetX reads the size.x that
			// resize computes.
			speaker.resize();
			speaker.placeLines();
		}
		// setBrowse requests this leave when a question page is showing, so the person's question
		// is followed by the answer options.
		if(flow.leaves()){
			enterFlowState(ChatFlow.PlayerChooses);
		}
	}

	public void flowPlayerChooses(){
		if(flow.enters()){
			options.activate(1);
			options.reloadButtons(cbook);
			options.resize();
			options.placeButtons();
		}
		if(flow.leaves()){
			// The options bubble is hidden before the answer shows, but buttonSelected keeps its
			// value for the answer bubble to read.
			options.activate(0);
			enterFlowState(ChatFlow.PlayerAnswers);
		}
	}

	public void flowPlayerAnswers(){
		if(flow.enters()){
			answer.activate(1);
			// Uses the index stored by selectOption, which has to be a valid index into the
			// current page's options.
			answer.reloadLine(cbook,options.buttonSelected);
			answer.resize();
		}
		if(flow.leaves()){
			answer.activate(0);
			// setBrowse has already moved the book to the chosen option's next page, so
			// re-entering PersonSpeaks shows that page.
			enterFlowState(ChatFlow.PersonSpeaks);
		}
	}

	public void flowChatEnd(){
		if(flow.enters()){
			animate = 0;
			activate(0,0,0,0);
			enterFlowState(ChatFlow.Disabled);
		}
	}

	//chatroom bubble handling

	private void animateBubbles(){
		// Only the speaker bubble is animated here.
		if(speaker.active>0){
			float dt = Time.deltaTime;
			speaker.animateAlphas(dt);
			speaker.animateTyping(dt);
		}
	}
	
	private void activate(int aSpeak, int aBrowse, int aOption, int aAnswer){
		speaker.activate(aSpeak);
		browser.activate(aBrowse);
		options.activate(aOption);
		answer.activate(aAnswer);
	}

	// dieseFlow control

	private void enterFlowState(ChatFlow state)
	{
		// stateEnter is raised so that the new state's enters() check runs its one-time setup.
		flow.setState(state,this);
		flow.stateEnter = true;
	}

	/// <summary>
	/// Only sets a flag; the transition happens when the current handler next checks flow.leaves().
	/// </summary>
	public void leaveFlowState(){
		flow.stateLeave = true;
	}

	public void selectOption(int oid)
	{
		options.buttonSelected = oid;
	}

	public void setBrowse(int direction)
	{
		ChatPage pag = cbook.getCurrentPage();
		// Refreshes the flow values before stateC is compared below.
		flow.updateValues();
		// Going forward while the person speaks, a story page that isn't final advances the book
		// and re-enters PersonSpeaks. A final story page ends the chat, and a question page
		// requests a leave to PlayerChooses. These checks are independent ifs, so a page that
		// matches several predicates triggers each of them.
		if(direction>0){
			if(flow.stateC==ChatFlow.PersonSpeaks){
				if(pag.isStoryNotEnd()){
					cbook.gotoPage(pag.next);
					enterFlowState(ChatFlow.PersonSpeaks);
				}
				if(pag.isStoryFinal()){
					enterFlowState(ChatFlow.ChatEnd);
				}
				if(pag.isQuestion()){
					leaveFlowState();
				}
			}
			if(flow.stateC==ChatFlow.PlayerChooses &&  pag.isQuestion()){
				leaveFlowState();
			}
			// In PlayerAnswers, going forward jumps to the next page of the chosen option, then
			// the leave returns the flow to PersonSpeaks to show it.
			if(flow.stateC==ChatFlow.PlayerAnswers &&  pag.isQuestion()){
				int ans = options.buttonSelected;
				cbook.gotoPage(pag.options[ans].next);
				leaveFlowState();
			}
		}
		// Going backward works only while the person speaks: a following story page or a question
		// page steps back to pag.prev and is shown again.
		if(direction<0){
			if(flow.stateC==ChatFlow.PersonSpeaks){
				if(pag.isStoryFollow()){
					cbook.gotoPage(pag.prev);
					enterFlowState(ChatFlow.PersonSpeaks);
				} 
				if(pag.isQuestion()){
					cbook.gotoPage(pag.prev);
					enterFlowState(ChatFlow.PersonSpeaks);
				}
			}
		}
	}
}

[System.Serializable]
public class GuiBubble
{
	public int active;
	public GameObject go;
	public Transform root;

	public void init(GameObject go){
		active = 0;
		this.go = go;
		this.root = go.transform;
	}

	/// <summary>
	/// Any value above zero shows the object; zero or a negative value hides it.
	/// </summary>
	public void activate(int a){
		active = a;
		go.SetActive(a>0);
	}
}

[System.Serializable]
public class GuiBubbleSpeaker : GuiBubble {
	public Vector2 size;
	public int lineCount;
	public BubbleLine[] lines;
	public BubbleHead head;
	public BubbleArea9 area9;
	public BubbleTween blend;
	
	public GuiBubbleSpeaker(GameObject go){
		init(go);
		initLines(root,"Lines");
		head = new BubbleHead(root, "Head");
		area9 = new BubbleArea9(root, "Area9");
		blend = new BubbleTween();
	}
	
	public void reloadLines(ChatBook cbook){
		ChatPage pag = cbook.getCurrentPage();
		// Passes whether the page is a story or a question page; the bitwise | evaluates both
		// comparisons.
		pag.assumeType(go, pag.type==ChatPageType.Story | pag.type==ChatPageType.Question);
		lineCount = 0;
		foreach(string text in pag.text)addLine(text);
		// Lines beyond the page's text are hidden; text beyond the pool size has already been
		// dropped by addLine.
		for(int l = 0; l < lines.Length; l++)lines[l].go.SetActive(l<lineCount);
	}
	
	public void setAreaBlending(float va1,float va2, float speed, bool on){
		blend.set(va1,va2,speed,on);
	}
	
	public void setLineTyping(float amount, float amdelta, float speed, bool on){
		// Each line starts amdelta lower than the one before it. With a start of 0 and a delta of
		// 0.7, three lines start at 0, -0.7 and -1.4, all heading to 1.0, so they appear in turn.
		for(int l = 0; l < lineCount; l++){
			lines[l].tween.set(amount,1.0f,speed,on);
			amount -= amdelta;
		}
	}
	
	public void initLines(Transform root, string goname){
		GameObject[] lgos = ObjectLoader.loadGameObjects(root, goname);
		lines = new BubbleLine[lgos.Length];
		for(int i=0; i < lgos.Length; i++)lines[i] = new BubbleLine(lgos[i]);
		lineCount = 0;
	}
	
	public float getLinesWidth(){
		float w = 0.0f;
		// Each visible line updates w through ref, starting from 0; the result is whatever
		// updateWidth builds up.
		for(int l=0; l < lineCount; l++)lines[l].updateWidth(ref w);
		return w;
	}
	
	public void addLine(string text){
		int lnc = lineCount;
		// Once the pool is full, further text is ignored silently.
		if(lnc < lines.Length){
			lines[lnc].setText(text);
			lineCount++;
		}
	}
	
	public void animateAlphas(float dt){
		if(blend.on){
			blend.moveUntilReached(dt);
			setAlphas(blend.value);
		}
	}
	
	public void animateTyping(float dt){
		// Iterates over every line in the pool, including hidden ones beyond lineCount.
		for(int l = 0; l < lines.Length; l++) lines[l].animateTyping(dt);
	}
	
	public void setAlphas(float a){
		// The head gets double the alpha, so it reaches 1.0 when the area is only at 0.5.
		head.setAlpha(a*2.0f);
		area9.setAlphas(a);
		for(int l=0; l < lineCount; l++)lines[l].setAlpha(a);
	}

	public void resize(){
		size.x = getLinesWidth() - 0.5f;
		// Height grows 0.8 per line above a base of 1.4 and is clamped at zero: 2 lines give 0.2,
		// and 1 line gives -0.6, which becomes 0.
		size.y = Mathf.Clamp(lineCount*0.8f - 1.4f,0,1000);
		head.setPosY(size.y*0.18f);
		area9.resize(size);
		area9.setPosX(headOffsetX());
	}
	
	public void placeLines(){
		float linehh = 0.38f;
		float posx = headOffsetX();
		// Lines are spaced 0.76 apart from the top down: for 3 lines, midy starts at
		// 3*0.38-0.38=0.76, and the lines sit at 0.76, 0 and -0.76.
		float midy = Mathf.Clamp(lineCount*linehh-linehh,0,1000);
		for(int l=0; l < lineCount; l++)
		{
			// Replaces the earlier posx value, so each line is centred on headOffsetX by its own
			// width.
			posx = headOffsetX() - lines[l].getWidth()*0.5f;
			lines[l].setPos(posx,midy);
			midy -= linehh*2.0f;
		}
	}
	
	private float headOffsetX(){
		// Sits to the left of the head by half the bubble width plus a fixed gap of 2.8; it
		// depends on the size.x set by resize.
		return head.go.transform.localPosition.x - (size.x*0.5f + 2.8f);
	}
}

[System.Serializable]
public class GuiBubbleOptions : GuiBubble {
	public Vector2 size;
	public int buttonCount;
	public int buttonSelected;
	public BubbleButton[] buttons;
	public BubbleArea9 area9;
	
	public GuiBubbleOptions(GameObject go){
		init(go);
		initButtons(root,"Buttons");
		area9 = new BubbleArea9(root,"Area9");
	}
	
	public void initButtons(Transform root, string goname){
		GameObject[] buttonGos = ObjectLoader.loadGameObjects(root, goname);
		buttons = new BubbleButton[buttonGos.Length];
		for(int i=0; i < buttonGos.Length; i++)
			buttons[i] = new BubbleButton(buttonGos[i]);
		buttonCount = 0;
	}
	
	public float getButtonsWidth(){
		float w = 0.0f;
		for(int b=0; b < buttonCount; b++)buttons[b].updateWidth(ref w);
		return w;
	}
	
	public void addButton(string text){
		int bcn = buttonCount;
		if(bcn < buttons.Length){
			buttons[bcn].setText(text);
			buttonCount++;
		}
	}

	public void reloadButtons(ChatBook cbook){
		ChatPage pag = cbook.getCurrentPage();
		pag.assumeType(go, pag.type==ChatPageType.Question);
		buttonCount = 0;
		// Labels follow the page's option order, so a button's index matches the option index that
		// selectOption and reloadLine use.
		foreach(ChatOption opt in pag.options){
			string answertext = ChatMaster.getAnswerText(opt.answer);
			addButton(answertext);
		}
		for(int b=0;b<buttons.Length;b++)buttons[b].go.SetActive(b<buttonCount);
	}
	
	public void placeButtons(){
		float linehh = 0.5f;
		// Buttons are 1.0 apart: for 3 buttons, posy starts at 3*0.5-0.5=1.0, and they sit at 1, 0
		// and -1.
		float posy = Mathf.Clamp(buttonCount*linehh-linehh,0,1000);
		for(int b=0; b < buttonCount; b++)
		{
			buttons[b].setPos(0.0f,posy);
			posy -= linehh*2.0f;
		}
	}
	
	public void resize(){
		size.x = getButtonsWidth();
		// Height grows 1.0 per button above a base of 1.4 and is clamped at zero: 3 buttons give
		// 1.6.
		size.y = Mathf.Clamp(buttonCount*1.0f - 1.4f,0,1000);
		area9.resize(size);
		for(int b=0; b < buttonCount; b++)buttons[b].resize();
	}
	
	public void setAlphas(float a){
		for(int b=0; b < buttonCount; b++)buttons[b].setAlpha(a);
	}
}

[System.Serializable]
public class GuiBubbleAnswer : GuiBubble {
	public Vector2 size;
	public BubbleLine line;
	public BubbleArea6 area6;
	
	public GuiBubbleAnswer(GameObject go){
		init(go);
		line = new BubbleLine(ObjectLoader.loadGameObject(root, "Line/l1"));
		area6 = new BubbleArea6(root, "Area6");
	}
	
	public void reloadLine(ChatBook cbook, int oid){
		ChatPage pag = cbook.getCurrentPage();
		pag.assumeType(go, pag.type==ChatPageType.Question);
		// oid has to be a valid index into the current page's options.
		string text =  ChatMaster.getAnswerText( pag.options[oid].answer);
		line.setText(text);
		line.go.SetActive(true);
	}
	
	public void resize(){
		size.x = line.getWidth();
		size.y = 0.0f;
		area6.resize(size);
	}
}

[System.Serializable]
public class GuiBubbleBrowser : GuiBubble {
	public BubbleButton left;
	public BubbleButton right;

	public GuiBubbleBrowser(GameObject go){
		init(go);
		left = new BubbleButton(ObjectLoader.loadGameObject(root, "Left"));
		right = new BubbleButton(ObjectLoader.loadGameObject(root, "Right"));
	}
}
