/*
 * Decides whether a set of access rights is granted, either in general or for a specific group or
 * mark, by letting a subclass answer through its OnIsAccessAllowed overrides. Each public
 * IsAccessAllowed wraps the matching override in a per-thread re-entrancy guard. The controller is
 * put in a thread-static list before the override runs and taken out afterwards. A nested query to
 * the same controller on the same thread is therefore answered with true instead of recursing. The
 * Page property only stores and returns a reference.
 */
using ImageGear.Core;
using System;
using System.Collections.Generic;

namespace ImageGear.ART
{
#region public abstract class ImGearARTAccessController
/// <summary>
/// An abstract access controller class.
/// </summary>
public abstract class ImGearARTAccessController
{
#region Thread Static and private vars
    /// <summary>
    /// Because the field is ThreadStatic, each thread has its own list. The null initializer does
    /// not run per thread, so every IsAccessAllowed overload creates the list lazily before first
    /// use.
    /// </summary>
    [ThreadStatic]
    private static List<ImGearARTAccessController> FAccessControllerList = null;

	private ImGearARTPage FARTPage = null;
#endregion

#region public abstract ImGearARTAccessToken AccessToken { get; set; }
    public abstract ImGearARTAccessToken AccessToken
    {
        get;
        set;
    }
#endregion

#region protected abstract bool OnIsAccessAllowed(ImGearARTAccessRights accessRights)
    /// <summary>
    /// Subclasses make the actual decision here. It is only reached through IsAccessAllowed when
    /// this controller is not already being evaluated on the current thread.
    /// </summary>
    protected abstract bool OnIsAccessAllowed(ImGearARTAccessRights accessRights);
#endregion

#region protected abstract bool OnIsAccessAllowed(ImGearARTAccessRights accessRights, ImGearARTGroup group);
    protected abstract bool OnIsAccessAllowed(ImGearARTAccessRights accessRights,
        ImGearARTGroup group);
#endregion

#region protected abstract bool OnIsAccessAllowed(ImGearARTAccessRights accessRights, ImGearARTMark mark);
    protected abstract bool OnIsAccessAllowed(ImGearARTAccessRights accessRights,
        ImGearARTMark mark);
#endregion

#region protected ImGearARTAccessController()
	/// <summary>
	/// Initializes a new instance of the <see cref="ImGearARTAccessController"/> class.
	/// </summary>
	protected ImGearARTAccessController()
	{
	}
#endregion

#region public bool IsAccessAllowed(ImGearARTAccessRights accessRights)
    public bool IsAccessAllowed(ImGearARTAccessRights accessRights)
    {
        if (FAccessControllerList == null)
        {
            FAccessControllerList = new List<ImGearARTAccessController>();
        }

        // This controller is already evaluating on this thread, so the nested call grants access
        // instead of calling the override again.
        if (FAccessControllerList.Contains(this))
        {
            return true;
        }
        try
        {
            FAccessControllerList.Add(this);
            return this.OnIsAccessAllowed(accessRights);
        }
        finally
        {
            // Running in finally clears the guard even when the override throws, so later queries
            // on this thread reach the override again.
            bool removeResult = FAccessControllerList.Remove(this);
        }
    }
#endregion

#region public bool IsAccessAllowed(ImGearARTAccessRights accessRights, ImGearARTGroup group)
    public bool IsAccessAllowed(ImGearARTAccessRights accessRights, ImGearARTGroup group)
    {
        if (FAccessControllerList == null)
        {
            FAccessControllerList = new List<ImGearARTAccessController>();
        }

        if (FAccessControllerList.Contains(this))
        {
            return true;
        }

        try
        {
            FAccessControllerList.Add(this);
            // This uses the same guard as the rights-only overload and passes the group through
            // unchanged.
            return this.OnIsAccessAllowed(accessRights, group);
        }
        finally
        {
            FAccessControllerList.Remove(this);
        }
    }
#endregion

#region public bool IsAccessAllowed(ImGearARTAccessRights accessRights, ImGearARTMark mark)
    public bool IsAccessAllowed(ImGearARTAccessRights accessRights, ImGearARTMark mark)
    {
        if (FAccessControllerList == null)
        {
            FAccessControllerList = new List<ImGearARTAccessController>();
        }

        if (FAccessControllerList.Contains(this))
        {
            return true;
        }

        try
        {
            FAccessControllerList.Add(this);
            return this.OnIsAccessAllowed(accessRights, mark);
        }
        finally
        {
            bool removeResult = FAccessControllerList.Remove(this);
        }
    }
#endregion

#region public ImGearARTPage Page
    public ImGearARTPage Page
    {
        set
        {
            FARTPage = value;
        }

        get
        {
            return FARTPage;
        }
    }
#endregion
}
#endregion
}
