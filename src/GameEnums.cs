/*
 * Declares the named value sets that the game's flows and records switch on: the dialogue book and
 * its pages, panels, buttons, chat, tree and panel flows, smoke, prize and score states, the
 * walking guy's story, phases and motion, and the vehicles' doors, engine, tank, type and driving.
 * No member is given an explicit number, so members count from 0 in the order written, and a field
 * left unset holds the first member.
 */
using System;

public enum TreeType { Home, Resids, Person, Car }

public enum DiaBook { Closed, Opening, Open, OpenClose, Closing }

/// <summary>
/// None is 0, so an unset page is None; the other pages run in groups named after TreeType's trees,
/// in the same order: Home, Resids, Person, Car.
/// </summary>
public enum DiaBookPage { None, HomeTree, HomeAbout, HomeProtect, HomeMaintain, ResidsTree, PersonTree, PersonAbout, PersonTalk, PersonWishes, PersonGive, CarTree, CarStats, CarInventory, CarMissions }

public enum PanelType { About, Protect, Maintain, Item, Stats, Inventory, Missions }

public enum ObjectType { Car, Home, LeafTree, BusStop, GasStation, School }

public enum ButtonType { TreeScene, TreeAbout, TreeProtect, TreeMaintain, TreeResidents, TreeHome, TreePerson, TreeTalk, TreeWishes, TreeGive, TreeStats, TreeInventory, TreeMissions, BubbleSpeakerArea, BubbleBrowserPrev, BubbleBrowserNext, BubbleOptionsAnswer, PaneBack, PaneClose, PanePrev, PaneNext, PaneGet }

public enum SceneGoalType { Me, BusStop, BusDoor, Other }

public enum ChatAnswer { Yes, No, SorryNeedToGo, IWillHelpYou, IAcceptThis, Thanks, PleaseGoOn, ImAllEars, IAgree, DontWorry, WhyNot, SureWhyNot, IUnderstand, Ok, Sorry, WillBeBack }

public enum ChatPageType { Story, Question }

public enum ChatPagePos { None, Top, Mid, End }

public enum ChatFlow { Disabled, ChatStart, PersonSpeaks, PlayerChooses, PlayerAnswers, ChatEnd }

public enum PanelFlow { Disabled, Start, Inflating, Inflated, Texting, Ready, Closing }

public enum TreeFlow { Disabled, Start, Centering, Centered, Blooming, Bloomed, Fading }

public enum SmokeType { None, Ball, Cloud }

public enum SmokeState { Asleep, Wakeup, Active, Fading }

public enum PrizeState { Sleeping, Moving }

/// <summary>
/// Normal must stay 0: Score.state is never set before Score.update tests for it.
/// </summary>
public enum ScoreState { Normal, Inflating, Deflating }

public enum GuyStory { Nothing, BusTrip }

public enum GuyPhase { Nothing, StartBusTrip, FindBusStop, WalkToBusStop, WaitForBus, WalkToBus, EnterBus, RidingBus, LeaveBus }

public enum GuyMoveState { Resting, Starting, Walking, Stopping }

public enum BusDoorsState { Closed, Opening, Open, Closing }

public enum AutoEngineState { Off, Starting, Running, Stopping }

public enum AutoTankState { Consuming, Filling }

public enum AutoType { Nothing, Mini, Van, Bus }

public enum AutoDriveQuality { Wild, Curving, Calm, Turning }

/// <summary>
/// With a single member, Game.Basics.platform reads iANDROID even before anything sets it.
/// </summary>
public enum Platform { iANDROID }

/// <summary>
/// Protection levels 0..3, named after their level texts in HomesMaster.
/// </summary>
public enum Protections { Community, Basic, High, Full }

/// <summary>
/// Maintenance levels 0..3, named after their level texts in HomesMaster.
/// </summary>
public enum Maintenances { Barely, Decent, Cozy, Excellent }

public enum PersonSpecies { }

public enum PersonGender { }
