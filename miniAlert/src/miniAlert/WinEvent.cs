/*
 * Defines shared presence types: the display strings for each user state, a name and state pair,
 * and event arguments carrying either a state string or a contact name. The event-argument classes
 * are read-only after construction.
 */
using System;

namespace miniAlert
{
    public class WinQState
    {
	    public const String Offline = "离线";
	    public const String Online = "在线";
	    public const String Left = "离开";
        public const String Busy = "忙碌";
	    public const String Login = "登录中..";    	    
    }

    /// <summary>
    /// A value type; copies are independent, so changing one copy's State leaves the others
    /// unchanged.
    /// </summary>
    public struct WinQUser
    {
	    public String Name;
	    public String State;

	    public WinQUser(String name, String state)
	    {
		    Name = name;
		    State = state;
	    }
    	
    }

    public class WinQEventArgs : EventArgs
    {
	    private String m_sUserState;

	    public WinQEventArgs(String s)
	    {
		    m_sUserState = s;
	    }

	    public String UserState 
	    {
		    get
		    {
			    return m_sUserState;
		    }
	    }
    	
    }
    public class RecentContactChangeEventArgs : EventArgs
    {
	    private String m_person;

	    public RecentContactChangeEventArgs(String s)
	    {
		    m_person = s;
	    }

	    public String NewPerson 
	    {
		    get
		    {
			    return m_person;
		    }
	    }
    	
    }

}
