/*
 * Runs the game's title menu and its high-score table on one canvas as a small state machine. Set
 * holds the screen being shown (main menu, help or high scores) and Selected holds the highlighted
 * menu item. The key and mouse handlers move Selected, or switch Set through FirePressed, and
 * DrawScreen then shows and hides images to match. FirePressed returns START when a game should
 * begin and 2 after a sound toggle. GameHasFinished inserts a qualifying score into the sorted
 * ten-entry table and opens name entry, which the direction, fire and letter handlers drive until
 * the table is written to isolated storage.
 */
namespace Invadians.Game_Code.InvadiansCode
{
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MELTAREX.MELTAREX_Engine;
public class MainMenu
{
    /// <summary>
    /// Canvas that every image and text item of the menu and the score table is added to; items are
    /// hidden and shown rather than removed.
    /// </summary>
    protected Canvas Layer;    
    
	/// <summary>
	/// These values serve both as screen ids held in Set and as item ids held in Selected, because
	/// FirePressed copies Selected straight into Set; START also doubles as FirePressed's
	/// begin-game return value.
	/// </summary>
	private static int MAIN_MENU = 0;
	private static int START = 1;
	private static int HELP = 2;
	private static int HISCORE = 3;
	private static int SOUND = 4;
	private static int HOMEPAGE = 5;
	
	/// <summary>
	/// Button codes passed to hiscoreTable_ButtonPressed; they lie in 1–5, so they cannot clash
	/// with the digit character codes 48–57 that the same switch also matches.
	/// </summary>
	private const int NOT_MOVING = 0;
	private const int LEFT = 1;
	private const int RIGHT = 2;
	private const int UP = 3;
	private const int DOWN = 4;
	private const int FIRE = 5;
	
	/// <summary>
	/// Highlighted main-menu item, kept between START and SOUND by UpPressed and DownPressed; a
	/// mouse click sets it directly.
	/// </summary>
	private int Selected;
	/// <summary>
	/// Screen currently shown; DrawScreen and every input handler branch on it.
	/// </summary>
	private int Set;
	
	private Image imgBackdrop;
	private Image imgHiScoreBackDrop;
	private int ScreenWidth;
	private int ScreenHeight;
	
	private BitmapImage Font;
	private BitmapImage Number;
	private BitmapImage Underscore;
	private BitmapImage LargeUnderscore;
	private BitmapImage FontSmall;
	
	/// <summary>
	/// Seven small underscore images reused to underline whichever menu item is selected;
	/// DrawScreen repositions them and shows as many as the label needs.
	/// </summary>
	private Image[] UnderscoreLine;
	
	private Image imgHelpScreen;
	/// <summary>
	/// Reset to 0 whenever the help screen opens; FirePressed consults it before leaving the help
	/// screen.
	/// </summary>
	private Int32 HelpStage;
	
	private TextDisplaySmall txtStart;
	private TextDisplaySmall txtHiscore;
	private TextDisplaySmall txtHelp;
	private TextDisplaySmall txtSound;
	private TextDisplaySmall txtHomePage;
	
	/// <summary>
	/// While true, DrawScreen hides the menu and the next mouse click only dismisses the prompt.
	/// </summary>
	private bool ShowingClickToBegin = false;
	private TextDisplaySmall txtClick;
	private TextDisplaySmall txtTo;
	private TextDisplaySmall txtBegin;
	
	/// <summary>
	/// Builds every display object once up front, with the main menu active and START highlighted;
	/// the high-score backdrop starts collapsed.
	/// </summary>
	public MainMenu( Canvas layer, BitmapImage Numbers, BitmapImage Font, int ScreenWidth, int ScreenHeight)
	{
	  Layer = layer; 
	  Selected = START;
	  Set = MAIN_MENU;
		
	  imgBackdrop = new Image();
  	  imgBackdrop.Source = Res.LoadBitmap("InvadiansImages/InvadingPhase1SILVTEXT.png");
  	  Layer.Children.Add( imgBackdrop );
  	  Res.SetPos( imgBackdrop, 0, 0 );
  	  imgBackdrop.Visibility = Visibility.Visible;
  	     
      imgHiScoreBackDrop = new Image();
      imgHiScoreBackDrop.Source = Res.LoadBitmap("InvadiansImages/InvadingPhase1HiScoreBackDrop.png");
      Layer.Children.Add( imgHiScoreBackDrop );
      Res.SetPos( imgHiScoreBackDrop, 0, 0 );
      imgHiScoreBackDrop.Visibility = Visibility.Collapsed;
	        
	  imgHelpScreen = null;
      HelpStage = 0;

	  this.ScreenWidth = ScreenWidth;
	  this.ScreenHeight = ScreenHeight;

	  Number = Numbers;
	  this.Font = Font;	  
	  FontSmall = Res.LoadBitmap("InvadiansImages/font/font.png"); 
	  
	  // If either underscore image fails to load, Underscore ends up null and the menu underline
	  // images are created with no source.
	  try
	  {
	    Underscore = Res.LoadBitmap("InvadiansImages/font/Underscore.png");
	    LargeUnderscore = Res.LoadBitmap("InvadiansImages/font/UnderscoreTransparent.png");
	  }
	  catch( Exception )
	  {
	    Underscore = null;  
	  }
		  
	  // Rows sit at y 92, 108, 124 and 141, and MousePressed's hit boxes and DrawScreen's
	  // underline positions use those same y values.
	  txtStart = new TextDisplaySmall( Layer, FontSmall, "START", 0, 92, false, true );
	  txtHelp = new TextDisplaySmall( Layer, FontSmall, "HELP", 0, 108, false, true );
	  txtHiscore = new TextDisplaySmall( Layer, FontSmall, "HISCORE", 0, 124, false, true );
	  // The sound label always reflects Game.SoundStatus; "MUSIC OFF" remains only when the status
	  // is neither of the two checked values. FirePressed cycles by comparing against these exact
	  // strings.
	  txtSound = new TextDisplaySmall( Layer, FontSmall, "MUSIC OFF", 0, 141, false, true );
      if( Game.SoundStatus == Game.STATUS_SOUND_ON ) txtSound.AlterText("SOUND ON");
      else if( Game.SoundStatus == Game.STATUS_SOUND_OFF ) txtSound.AlterText("SOUND OFF");
	  txtHomePage = new TextDisplaySmall( Layer, FontSmall, "RETRO HALL", 0, 462, false, true );

	  // Segments are laid 9 px apart, so all seven together span about 63 px, enough for the
	  // longest underline used by DrawScreen.
	  UnderscoreLine = new Image[7];
	  for( int counter = 0; counter < UnderscoreLine.Length; counter ++ )
	  {
	    UnderscoreLine[counter] = new Image();
  	    UnderscoreLine[counter].Source = Underscore;
  	    Layer.Children.Add( UnderscoreLine[counter] );
  	    Res.SetPos( UnderscoreLine[counter], counter * 9.0, 92);
  	    UnderscoreLine[counter].Visibility = Visibility.Collapsed;
	  }
 
      // Loads saved scores and builds the table display before the new-entry underscore is
      // created.
      InitHiscoreTable();
      //Must be created after hiscore table, as this is expected in hiscore table code
      NewHiScoreUnderScore = new Image();
  	  NewHiScoreUnderScore.Source = LargeUnderscore;
  	  Layer.Children.Add( NewHiScoreUnderScore );
  	  Res.SetPos( NewHiScoreUnderScore, 0, 0 );
  	  NewHiScoreUnderScore.Visibility = Visibility.Collapsed;
  	
	}
	
	/// <summary>
	/// Showing sets all seven underline segments visible; DrawScreen then collapses any that the
	/// selected label does not need.
	/// </summary>
	private void ShowMenuPageItems( Boolean Visible )
	{
  	  txtStart.IsVisible( Visible );
	  txtHelp.IsVisible( Visible );
	  txtHiscore.IsVisible( Visible );
	  txtSound.IsVisible( Visible );
	  txtHomePage.IsVisible( Visible );
	  for( int counter = 0; counter < UnderscoreLine.Length; counter ++ )
	  {
 	    if (!Visible ) UnderscoreLine[counter].Visibility = Visibility.Collapsed;
 	    else UnderscoreLine[counter].Visibility = Visibility.Visible; 	      
	  }
	}
	
	/// <summary>
	/// Brings visibility into line with Set and Selected and always returns true. The SOUND and
	/// START values of Set need no branch here, because FirePressed moves Set back to MAIN_MENU
	/// after a sound toggle and returns START to the caller.
	/// </summary>
	public Boolean DrawScreen()
	{
	  if( ShowingClickToBegin )
	  {
        ShowMenuPageItems(false);
	  }
	  else if( Set == MAIN_MENU )
	  {
	    
	    this.ShowHiScoreTableDisplay(false);
	    
	    ShowMenuPageItems(true);
	    	    
	    // Segment counts follow the label length: five for START, four for HELP and all seven for
	    // HISCORE and for the sound label whatever its current text.
	    if (Font != null )
		{
	      if( Selected == START )
	      {
  	        Res.SetPos(UnderscoreLine[0], 1, 92);
  	        Res.SetPos(UnderscoreLine[1], 10, 92);
  	        Res.SetPos(UnderscoreLine[2], 18, 92);
 	        Res.SetPos(UnderscoreLine[3], 27, 92);
   	        Res.SetPos(UnderscoreLine[4], 36, 92); 	        
	        int counter = 0;
	        for( ; counter < 5; counter ++ )
	          UnderscoreLine[counter].Visibility = Visibility.Visible;
	        for( ; counter < UnderscoreLine.Length; counter ++ )
	          UnderscoreLine[counter].Visibility = Visibility.Collapsed;
	      }
	      if( Selected == HELP )
	      {
  	        Res.SetPos(UnderscoreLine[0], 1, 108);
  	        Res.SetPos(UnderscoreLine[1], 10, 108);
  	        Res.SetPos(UnderscoreLine[2], 18, 108);
 	        Res.SetPos(UnderscoreLine[3], 26, 108);
	        int counter = 0;
	        for( ; counter < 4; counter ++ )
	          UnderscoreLine[counter].Visibility = Visibility.Visible;
	        for( ; counter < UnderscoreLine.Length; counter ++ )
	          UnderscoreLine[counter].Visibility = Visibility.Collapsed;
	      }
	      if( Selected == HISCORE )
	      {
  	        Res.SetPos(UnderscoreLine[0], 1, 124);
  	        Res.SetPos(UnderscoreLine[1], 8, 124);
  	        Res.SetPos(UnderscoreLine[2], 14, 124);
 	        Res.SetPos(UnderscoreLine[3], 23, 124);
   	        Res.SetPos(UnderscoreLine[4], 32, 124); 	        
   	        Res.SetPos(UnderscoreLine[5], 42, 124); 	        
   	        Res.SetPos(UnderscoreLine[6], 51, 124); 	        
	        int counter = 0;
	        for( ; counter < UnderscoreLine.Length; counter ++ )
	          UnderscoreLine[counter].Visibility = Visibility.Visible;
	      }
	      if( Selected == SOUND )
	      {
  	        Res.SetPos(UnderscoreLine[0], 1, 141);
  	        Res.SetPos(UnderscoreLine[1], 8, 141);
  	        Res.SetPos(UnderscoreLine[2], 14, 141);
 	        Res.SetPos(UnderscoreLine[3], 23, 141);
   	        Res.SetPos(UnderscoreLine[4], 32, 141); 	        
   	        Res.SetPos(UnderscoreLine[5], 42, 141); 	        
   	        Res.SetPos(UnderscoreLine[6], 51, 141); 	        
	        int counter = 0;
	        for( ; counter < UnderscoreLine.Length; counter ++ )
	          UnderscoreLine[counter].Visibility = Visibility.Visible;
	      }
	    }
	  }
	  else if( Set == HISCORE )
	  { 
		// The menu is hidden before the table is drawn, so the two screens never overlap.
		ShowMenuPageItems(false);
		hiscoreTable_DrawTable();
	  }
	  else if( Set == HELP )
	  {
	    // If the help image failed to load, this shows nothing and only the menu is hidden.
	    DrawHelpScreen();
	    ShowMenuPageItems(false);
	  }
	  return true;
	}
	
	/// <summary>
	/// Returns whatever FirePressed returns for the clicked item (START to begin a game, 2 after a
	/// sound toggle), otherwise 0. While the click-to-begin prompt shows, a click only dismisses
	/// it.
	/// </summary>
	public int MousePressed( int x, int y )
	{
      if( ShowingClickToBegin )
      {
        HideClickToBegin();
      }
      else
      {
        if( Set == MAIN_MENU )
        {
	      // Hit boxes use strict bounds around each label row; for example, a click at (20, 100)
	      // falls in 0<x<44, 92<y<105, so it selects START and fires.
	      if( x > 0 && x < 44 && y > 92 && y < 105 )
	      {
	        Selected = START;
	        return FirePressed();
	      }
	      if( x > 0 && x < 39 && y > 108 && y < 121 )
	      {
	        Selected = HELP;
	        return FirePressed();
	      }
	      if( x > 0 && x < 59 && y > 124 && y < 137 )
	      {
	        Selected = HISCORE;
	        return FirePressed();
	      }
	      if( x > 0 && x < 70 && y > 141 && y < 154 )
	      {
	        Selected = SOUND;
	        return FirePressed();
	      }
	      // The bottom strip opens a new browser window without changing Set and falls through to
	      // return 0.
	      if( x > 0 && x < 120 && y > 460 && y < 480 )
	      {
            HtmlPage.Window.Navigate(new Uri("http://www.retrohall.example"), "_blank");
	      }
        }
        else if( Set == HISCORE )
        {
          // Outside name entry, any click on the table leaves it through FirePressed; during name
          // entry clicks are ignored.
          if( !hiscoreTable_EnteringName() ) return FirePressed();
        }
        else if( Set == HELP || Set == SOUND ) return FirePressed();
      }
	  
	  
	  return 0;
	}
	
	/// <summary>
	/// Always returns true; only the main menu and name entry react.
	/// </summary>
	public bool UpPressed()
	{
	  if( Set == MAIN_MENU )
	  {
 	    // For example, from START (1) the decrement gives 0, which wraps to SOUND (4).
 	    Selected--;
	    // Selection wraps between START and SOUND; HOMEPAGE is never selectable by keyboard.
	    if( Selected <= 0 ) Selected = SOUND;
	  }
      else if( Set == HISCORE )
      {
        if( hiscoreTable_EnteringName() )
        {
          hiscoreTable_ButtonPressed( UP );
        }
      }
  	  return true;
	}
	
	public bool DownPressed()
	{
	  if( Set == MAIN_MENU )
	  {
	    // For example, from SOUND (4) the increment gives HOMEPAGE (5), which wraps back to START,
	    // so the homepage link is reachable only by mouse.
	    Selected++;
	    if( Selected >= HOMEPAGE ) Selected = START;
	  }
      else if( Set == HISCORE )
      {
        if( hiscoreTable_EnteringName() )
        {
          hiscoreTable_ButtonPressed( DOWN );
        }
      }
  	  return true;
	}
	
	/// <summary>
	/// Left and right act only while a name is being entered, where they move the cursor between
	/// the three letters.
	/// </summary>
	public bool LeftPressed()
	{
      if( Set == HISCORE )
      {
        if( hiscoreTable_EnteringName() )
        {
          hiscoreTable_ButtonPressed( LEFT );
        }
      }
      return true;
	}
	
	public bool RightPressed()
	{
      if( Set == HISCORE )
      {
        if( hiscoreTable_EnteringName() )
        {
          hiscoreTable_ButtonPressed( RIGHT );
        }
      }
      return true;
	}
	
	/// <summary>
	/// Typed keys reach the name only in the score-table screen during name entry; elsewhere they
	/// are dropped.
	/// </summary>
	public void LetterPressed(Key key)
	{
      if( Set == HISCORE )
      {
        if( hiscoreTable_EnteringName() )
        {
          hiscoreTable_LetterPressed(key);
        }
      }
	}
	
	/// <summary>
	/// During name entry, Fire advances the letter cursor and returns 0. Otherwise it toggles
	/// between the main menu and the selected screen: START returns START (1) so the caller can
	/// begin a game, SOUND cycles the sound setting and returns 2, and everything else returns 0.
	/// </summary>
	public int FirePressed()
	{
      if( Set == HISCORE && hiscoreTable_EnteringName() )
      {
        hiscoreTable_ButtonPressed( FIRE );
      }
      else
      {
  	    if( Set == HELP && HelpStage < 0 )
        {
          HelpStage ++;
          return 0;
        }
      
        // Entering a screen copies Selected into Set; leaving any screen returns to the main menu
        // and hides the help image.
        if( Set == MAIN_MENU ) Set = Selected;
        else
        {
  	      Set = MAIN_MENU;
  	      HideHelpScreen();
        }
      
	    if( Set == HELP )
	    {
	      HelpStage = 0;
	      // The help image is loaded only on the first visit; a failed load leaves it null, so
	      // later visits try again and the draw and hide methods skip it.
	      if( imgHelpScreen == null )
	      {
	        int x = 0;
	        try
	        { 
	          imgHelpScreen = new Image();
              imgHelpScreen.Source = Res.LoadBitmap("InvadiansImages/InvadingPhase1HelpScreen.png");
              Layer.Children.Add( imgHelpScreen );
              Res.SetPos( imgHelpScreen, x, 0 );
              imgHelpScreen.Visibility = Visibility.Collapsed;
	        }
	        catch( Exception )
            { //Then it doesnt exist
              imgHelpScreen = null;
            }
	      }
	    }
  	    if( Set == START ) 
        {
          imgHelpScreen = null;
          // Hands the current top score to the engine before the game starts.
          MELTAREX.MELTAREX_Engine.Game.HiScore = Score[0];          
          return START;
        }
        if( Set == SOUND )
        {
          // Cycles MUSIC OFF → SOUND ON → SOUND OFF → MUSIC OFF. Any text not matching the first
          // two labels falls to the last branch, and each state except SOUND OFF unmutes and plays
          // a sample shot.
          if( txtSound.ToString() == "MUSIC OFF" )
          {
            txtSound.AlterText("SOUND ON");
      	    MELTAREX.MELTAREX_Engine.Game.Mute(false);
            MELTAREX.MELTAREX_Engine.Game.SoundStatus = MELTAREX.MELTAREX_Engine.Game.STATUS_SOUND_ON;
            MELTAREX.MELTAREX_Engine.Game.PlaySound("data/InvadiansSound/interstellar_gun_03-1.wma");
          }
          else if( txtSound.ToString() == "SOUND ON" )
          {
            txtSound.AlterText("SOUND OFF");
            MELTAREX.MELTAREX_Engine.Game.SoundStatus = MELTAREX.MELTAREX_Engine.Game.STATUS_SOUND_OFF;
            MELTAREX.MELTAREX_Engine.Game.Mute(true); 
          }
          else
          {
            txtSound.AlterText("MUSIC OFF");
      	    MELTAREX.MELTAREX_Engine.Game.Mute(false);
            MELTAREX.MELTAREX_Engine.Game.SoundStatus = MELTAREX.MELTAREX_Engine.Game.STATUS_MUSIC_OFF;
            MELTAREX.MELTAREX_Engine.Game.PlaySound("data/InvadiansSound/interstellar_gun_03-1.wma");
          }
          // Set returns to the main menu straight away, so the sound entry never stays open as a
          // screen.
          Set = MAIN_MENU;
          return 2;
        }
      }
      return 0;
	}
	
	
	/// <summary>
	/// A score that qualifies opens the table in name-entry mode; otherwise the menu is shown
	/// again.
	/// </summary>
	public void GameHasFinished(int PointsWon )
	{
	  Set = MAIN_MENU;	  
	  if( hiscoreTable_NewHiScore( PointsWon ) ) Set = HISCORE;
	  else Set = MAIN_MENU;
	}
	
	/// <summary>
	/// True only while the score table is shown and a name is still being entered.
	/// </summary>
	public Boolean EnteringHiscoreName()
	{
	  if( Set == HISCORE && hiscoreTable_EnteringName() )
	  {
	    return true;
	  }
	  else return false;
	}
	
	public int CurrentHiScore()
	{
	  return hiscoreTable_HighestScore();
	}
	
	public void LoadLetterImages()
	{
 	}

	public void ClearLetterImages()
	{
	}
	
	/// <summary>
	/// Guarded because the help image is loaded lazily and may be null.
	/// </summary>
	public void HideHelpScreen()
	{
	  if( imgHelpScreen != null ) imgHelpScreen.Visibility = Visibility.Collapsed;      
	}
	
	public Boolean DrawHelpScreen()
	{
	  if( imgHelpScreen != null )
	  {
        imgHelpScreen.Visibility= Visibility.Visible;    
	  }
	  return true;

    }
  
  private void DrawLetter(int x, int y, Char Letter )
  {
    Letter = Char.ToUpper( Letter );
    Letter -= 'A';
    if( Letter >= 0 && Letter < 26 )
    {
    }
  }

//
// Hiscore data table
//
    string dbname = "HiScoreDB";
    

    /// <summary>
    /// Per-row record ids; they start at zero and are only moved along with the rows when a new
    /// score is inserted.
    /// </summary>
    int[] hiscoreRecordIndex = new int[10];
    /// <summary>
    /// Three characters per row, rows sorted by score with the highest first; a '\0' marks a letter
    /// not yet entered.
    /// </summary>
    char[,] Name = new Char[10,3];
    /// <summary>
    /// Kept in descending order, so index 0 is the best score and index 9 is the entry bar.
    /// </summary>
    Int32[] Score = new Int32[10];
    Char CurrentLetter;
    Int32 CurrentNameIndex; //Letter of current name, 0-2
    Int32 CurrentTablePosition; //Position on table, 0-9
    bool InNameEntry;
    
    /// <summary>
    /// Last tick stamp and the accumulated milliseconds that drive the 500 ms blink of the
    /// new-entry underscore.
    /// </summary>
    long TimeOfLastCall;
    long FlashTimer;
    bool UnderScoreDisplayed;
    Image NewHiScoreUnderScore; 
    
    TextDisplay[] tdHiScoreNames;
    NumberDisplay[] tdHiScores;
    /// <summary>
    /// Fills defaults of ABC with 1000, 900 … 100 (row r gets (10−r)·100), lets any saved file
    /// overwrite them, and only then builds the display, so the text objects start with the loaded
    /// values.
    /// </summary>
    public void InitHiscoreTable()
    {
	    for( Int16 record = 0; record < 10; record ++ )
	    {
		    Name[record,0] = 'A';
		    Name[record,1] = 'B';
		    Name[record,2] = 'C';
		    Score[record] = (10-record)*100;
	    }

	    CurrentLetter = 'A';
	    CurrentNameIndex = 0;
	    InNameEntry = false;
  	    LoadHiscore();
  	    CreateHiScoreTableDisplay();
    }    

    
    public void hiscoreTable_LoadHiScore()
    {
    }
    
    public void hiscoreTable_SaveHiScore()
    {
    }

    /// <summary>
    /// Inserts the score and starts name entry only if it strictly beats the lowest entry, and
    /// returns whether it did; a non-qualifying score also clears any name entry in progress.
    /// </summary>
    public Boolean hiscoreTable_NewHiScore( long LastGameScore )
    {
	    InNameEntry = false;
      if( LastGameScore > Score[9] )
      { 
        InNameEntry = true;
 	    Int16 findex;
	    int keepid;
	
	    // Row 9 is overwritten by the shift, so its record id is saved and reused for the new row.
	    keepid = hiscoreRecordIndex[9];

	    findex = 8;
	    // Shifts rows down from index 8 while they are not above the new score, so a tie places
	    // the new score above older equal ones. For example, with 1000…100 and 550, rows 5–8 move
	    // down and 550 lands at index 5.
	    while( Score[findex]<=LastGameScore )
	    {
		    hiscoreRecordIndex[findex+1] = hiscoreRecordIndex[findex];
		    Score[findex+1] = Score[findex];

		    Name[findex+1,0] = Name[findex,0];
		    Name[findex+1,1] = Name[findex,1];
		    Name[findex+1,2] = Name[findex,2];
		    findex--;
		    // Stops once row 0 has moved, so a new best score lands at index 0 without reading
		    // Score[-1].
		    if( findex<0 ) { break; }
	    }
	    hiscoreRecordIndex[findex+1] = keepid;
	    Score[findex+1] = (int)LastGameScore;
	    Name[findex+1,0] = '\0';
	    Name[findex+1,1] = '\0';
	    Name[findex+1,2] = '\0';
	  
	    // The new row's letters start blank, the cursor sits on the first letter and the
	    // underscore starts visible with a fresh blink timer.
	    CurrentLetter = '@';
	    CurrentNameIndex = 0;
	    CurrentTablePosition = findex+1;
		      
	    // TickCount wraps to negative after about 24.9 days of uptime; subtracting int.MinValue
	    // keeps the stamp non-negative, counting on modulo 2^31.
	    int RunTimeStamp = Environment.TickCount;//Had to do it this way, "& int.MaxValue" wouldn't work
	    if( RunTimeStamp < 0 ) RunTimeStamp = RunTimeStamp - int.MinValue;
 	    TimeOfLastCall = RunTimeStamp;
	    FlashTimer = 0;
	    UnderScoreDisplayed = true;
	    }
	  
	  return InNameEntry;
    }

    /// <summary>
    /// Creates one name text and one number per row at y = 130 + 33·row (row 0 at 130, row 9 at
    /// 427). Both the update and show methods index these arrays, so this must run first.
    /// </summary>
    public void CreateHiScoreTableDisplay()
    {
      tdHiScoreNames = new TextDisplay[10];
      tdHiScores = new NumberDisplay[10];
      for (Int16 recordid = 0; recordid < 10;recordid ++ )
      {
        string name = Name[recordid,0].ToString() +Name[recordid,1].ToString() + Name[recordid,2].ToString();
        tdHiScoreNames[recordid] = new TextDisplay(Layer, Font, name, 30, 130+recordid*33, false, false);
        tdHiScores[recordid] = new NumberDisplay(Layer, Number, Score[recordid], 320, 130+recordid*33, true );
      }
    }
    
    /// <summary>
    /// Rewrites all ten rows from the arrays, so any shift or letter change shows up on the next
    /// redraw.
    /// </summary>
    public void UpdateHiScoreTableDisplay()
    {
      for (int recordid = 0; recordid < 10;recordid ++ )
      {
        tdHiScoreNames[recordid].AlterText( Name[recordid,0].ToString() +Name[recordid,1].ToString() + Name[recordid,2].ToString());
        tdHiScores[recordid].AlterNumber(Score[recordid]);
      }
    }
    
    public void ShowHiScoreTableDisplay(bool Visible)
    {
      if (Visible ) imgHiScoreBackDrop.Visibility = Visibility.Visible;
      else imgHiScoreBackDrop.Visibility = Visibility.Collapsed;
      for (int recordid = 0; recordid < 10;recordid ++ )
      {
        tdHiScoreNames[recordid].IsVisible( Visible);
        tdHiScores[recordid].IsVisible( Visible );
      }
    }
    
    /// <summary>
    /// Always returns true. During name entry it refreshes the rows and advances the blink; once
    /// entry ends, the underscore is collapsed.
    /// </summary>
    public bool hiscoreTable_DrawTable()
    {
	  ShowHiScoreTableDisplay(true);
		
      if( hiscoreTable_EnteringName() )
      { 
        UpdateHiScoreTableDisplay();
        int RunTimeStamp = Environment.TickCount;//Had to do it this way, "& int.MaxValue" wouldn't work
        if( RunTimeStamp < 0 ) RunTimeStamp = RunTimeStamp - int.MinValue;
        long ThisRunTime = RunTimeStamp;
        // Taken modulo 2^31, so it stays right across a TickCount wrap.
        long ElapsedTime = (ThisRunTime - TimeOfLastCall) & int.MaxValue;
        // Subtracting 500 instead of zeroing keeps the overshoot; for example, 480 + 40 gives 520,
        // so the timer becomes 20 and the underscore toggles.
        FlashTimer = (FlashTimer + ElapsedTime);
        TimeOfLastCall = ThisRunTime; 
        if( FlashTimer > 500 )
        {
          FlashTimer -= 500;
          UnderScoreDisplayed = !UnderScoreDisplayed;
        }
      } //End if enter name at this position
      
	  for( Int16 position = 0; position < 10; position ++ )//position = hiscore table entry (sorted highest first)
	  {
		  int y; int x = 10;
		  y = 130+position*33;
		  for( Int16 character = 0; character < 3; character ++ )
		  {
			  char Letter = Name[position,character];
              if( hiscoreTable_EnteringName() )
              {
                if( position == CurrentTablePosition && character == CurrentNameIndex ) 
                { 
                  if( UnderScoreDisplayed ) 
                  {
                    // The underscore sits under the current letter, 32 px per letter from x 30,
                    // matching the name text's x.
                    Res.SetPos(NewHiScoreUnderScore, 30+CurrentNameIndex*32, y);
                    NewHiScoreUnderScore.Visibility = Visibility.Visible;
                  }
                  else
                  {
                    NewHiScoreUnderScore.Visibility = Visibility.Collapsed;
                  }
                }
              }
              else
              {
                NewHiScoreUnderScore.Visibility = Visibility.Collapsed;
              }
              Letter -= 'A';
			  if( Letter >= 0 && Letter < 26 ) DrawLetter(x,y,(char)(Letter+'A'));
			  x = x + 12;
		  }
	  } //End for(each hiscore position) 	  
	  return true;
    }

    /// <summary>
    /// Takes the first character of the key's name and stores it only if it is A–Z. The cursor
    /// still advances, stopping on the third letter, without ending entry; only Right or Fire on
    /// the last letter finishes.
    /// </summary>
    public void hiscoreTable_LetterPressed(Key letter)
    {

      if( InNameEntry )
      {

	    string letterpressed = letter.ToString();
	    Char key = letterpressed[0];
	    if( key >= 'A' && key <= 'Z' ) 
	        Name[CurrentTablePosition, CurrentNameIndex] = key;
        if( CurrentNameIndex < 2 ) CurrentNameIndex ++;
	    
	        UpdateHiScoreTableDisplay();
      }
    }
    
    /// <summary>
    /// Edits the entry row and redraws the table after every button.
    /// </summary>
    public void hiscoreTable_ButtonPressed(int Button)
    {
      if( InNameEntry )
      {
        switch( Button )
        {
	      // Up steps the letter backwards and Down steps it forwards, both wrapping within A–Z. A
	      // blank '\0' slot goes to 'Z' on Up because the char decrement wraps above 'Z', and to
	      // 'A' on Down.
	      case UP:
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter--;
	        if( CurrentLetter < 'A' ) CurrentLetter = 'Z';
	        if( CurrentLetter > 'Z' ) CurrentLetter = 'Z';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
	        break;	  

	      case DOWN:
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'Z' ) CurrentLetter = 'A';
	        if( CurrentLetter < 'A' ) CurrentLetter = 'A';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
	        break;	  

		  case LEFT:
		    if( CurrentNameIndex > 0 ) CurrentNameIndex --;
		    break;

		  // Right and Fire behave alike. On the last letter they end entry and rewrite the whole
		  // table to storage.
		  case RIGHT:
		    if( CurrentNameIndex < 2 ) CurrentNameIndex ++;
		    else 
		    {
			  InNameEntry = false;
			  hiscore_SaveNewHiscore(CurrentTablePosition);
		      SaveCompleteHiscoreTable();
		    }
		    break;

		  case FIRE:
		    if( CurrentNameIndex < 2 ) CurrentNameIndex ++;
		    else 
		    {
			  InNameEntry = false;
			  hiscore_SaveNewHiscore(CurrentTablePosition);
		      SaveCompleteHiscoreTable();
		    }
		    break;
    		
		  // Digit codes: '0' blanks the current letter and '1' advances like Fire. '2' to '9' each
		  // cycle through a fixed letter group (for example, '2' cycles A→B→C→A); a letter outside
		  // the group jumps to its first letter.
		  case '0':
		    Name[CurrentTablePosition, CurrentNameIndex] = '\0';
		    break;

		  case '1':
		    if( CurrentNameIndex < 2 ) CurrentNameIndex ++;
		    else
		    {
			  InNameEntry = false;
			  hiscore_SaveNewHiscore(CurrentTablePosition);
			  SaveCompleteHiscoreTable();
			}
			break;
			
		  case '2':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'C' ) CurrentLetter = 'A';
	        if( CurrentLetter < 'A' ) CurrentLetter = 'A';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
    		break;
		
		  case '3':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'F' ) CurrentLetter = 'D';
	        if( CurrentLetter < 'D' ) CurrentLetter = 'D';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
		    break;
		
		  case '4':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'I' ) CurrentLetter = 'G';
	        if( CurrentLetter < 'G' ) CurrentLetter = 'G';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
			break;
		
		  case '5':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'L' ) CurrentLetter = 'J';
	        if( CurrentLetter < 'J' ) CurrentLetter = 'J';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
			break;
		
		  case '6':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'O' ) CurrentLetter = 'M';
	        if( CurrentLetter < 'M' ) CurrentLetter = 'M';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
			break;
		
		  case '7':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'S' ) CurrentLetter = 'P';
	        if( CurrentLetter < 'P' ) CurrentLetter = 'P';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
			break;
		
		  case '8':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'V' ) CurrentLetter = 'T';
	        if( CurrentLetter < 'T' ) CurrentLetter = 'T';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
			break;
		
		  case '9':
	        CurrentLetter = Name[CurrentTablePosition, CurrentNameIndex];
	        CurrentLetter ++;
	        if( CurrentLetter > 'Z' ) CurrentLetter = 'W';
	        if( CurrentLetter < 'W' ) CurrentLetter = 'W';
	        Name[CurrentTablePosition, CurrentNameIndex] = CurrentLetter;
			break;
		
		}
        UpdateHiScoreTableDisplay();
      
      }
      
    }
    
    /// <summary>
    /// Valid as lowest and highest only because Score is kept in descending order.
    /// </summary>
    public int hiscoreTable_LowestScore()
    {
      return Score[9];
    }
    
    public int hiscoreTable_HighestScore()
    {
      return Score[0];
    } 
    
    public Boolean hiscoreTable_EnteringName() { return InNameEntry; }
    
    /// <summary>
    /// Reads ten records of two lines each, three name characters then the score, matching
    /// SaveCompleteHiscoreTable's layout. A missing file keeps the defaults; on a read failure,
    /// rows read before it keep their loaded values and later rows keep defaults.
    /// </summary>
    void LoadHiscore()
    { 
      using( IsolatedStorageFile storagefile = IsolatedStorageFile.GetUserStoreForApplication() ) 
      {
        if( !storagefile.FileExists( "InvPhaseHiScore.txt" ) ) return;
        try
        {
          using( IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream( "InvPhaseHiScore.txt", System.IO.FileMode.OpenOrCreate, storagefile ) )            
          {
      	    using( System.IO.StreamReader reader = new System.IO.StreamReader( fileStream ) )
    	    {
  		      string ReadString;
	          for( int x = 0; x < 10; x ++ )
	          {	  		    
    		    ReadString = reader.ReadLine();
                Name[x,0] = ReadString[0];
                Name[x,1] = ReadString[1];
                Name[x,2] = ReadString[2];
    		    ReadString = reader.ReadLine();
                Score[x] = Convert.ToInt32(ReadString);
	          }
  	        }
          }
        }
        catch
        {
 		// If can't read the saved file, proceed without it since the array has been stored with dummy high scores already
        }
      }
    }


    
    /// <summary>
    /// Truncates and rewrites all ten rows; any storage error is swallowed, so the in-memory table
    /// stays current even if the save fails.
    /// </summary>
    void SaveCompleteHiscoreTable()
    { 
      try { 
      using( IsolatedStorageFile storagefile = IsolatedStorageFile.GetUserStoreForApplication() ) 
      {
        using( IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream( "InvPhaseHiScore.txt", System.IO.FileMode.Create, storagefile ) )
	      {
	        using ( System.IO.StreamWriter writer = new System.IO.StreamWriter( fileStream ) )
	        {
  	          for( int x = 0; x < 10; x ++ )
	          {
		        writer.Write(Name[x,0]);
		        writer.Write(Name[x,1]);
		        writer.Write(Name[x,2]);
		        writer.WriteLine();
		        writer.WriteLine(Score[x]);
	          }
	        }
	      }
	    }
	    }
	    catch { }
	  
    }

    void hiscore_SaveNewHiscore(int tableIndex)
    {
    }
    
    
    /// <summary>
    /// Creates three new text items on the given layer each time it is called, and sets the flag
    /// that makes DrawScreen hide the menu.
    /// </summary>
    public void ShowClickToBegin( Canvas layer )
    {
      txtClick = new TextDisplaySmall(layer, FontSmall, "CLICK", 6, 105, false, true );
      txtTo = new TextDisplaySmall(layer, FontSmall, "TO", 6, 117, false, true );
      txtBegin = new TextDisplaySmall(layer, FontSmall, "BEGIN",6, 129, false, true );      
      ShowingClickToBegin = true;
    }
    
    /// <summary>
    /// Must follow ShowClickToBegin, since the three text items exist only after it; MousePressed
    /// calls this only while the flag is set.
    /// </summary>
    public void HideClickToBegin()
    {
      
      txtClick.IsVisible(false);
      txtTo.IsVisible(false);
      txtBegin.IsVisible(false);
      ShowingClickToBegin = false;
    }
  }
}
