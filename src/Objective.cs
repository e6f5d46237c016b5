/*
 * Shared state for every tutorial objective. Subclasses set done from their own check methods. The
 * fail-event fields record whether a failed action cancels the event and which dialog to show.
 * waitTillEnd marks objectives that hold until they are finished from outside.
 */
using UnityEngine;

public abstract class Objective {
    public enum OBJECTIVE_RESULT
    {
        CLEARED,
        NOT_APPLICABLE, 

        NOT_CLEARED,             // Result for performed action
        NOT_CURRENT_OBJECTIVE,

        // Objective specific result
        KEY_NOT_ALLOWED
    }

    protected bool done = false;

    protected bool failEvent = false;

    protected bool cancelEventOnFail = false;

    protected string dialogOnFail = string.Empty;

    protected bool waitTillEnd = false;

	protected Objective () {
        
	}

    // check if this objective is done
    public bool isDone()
    {
        return done;
    }

    public void setOnFailEvent(bool cancelEvent, string dialog)
    {
        failEvent = true;
        cancelEventOnFail = cancelEvent;
        dialogOnFail = dialog;
    }

    public bool hasOnFailEvent()
    {
        return failEvent;
    }

    public bool needToCancelEventOnFail()
    {
        return cancelEventOnFail;
    }

    public bool needToDisplayDialogOnFail()
    {
        // A dialog is shown only when a non-empty string was supplied; a fail event set with an
        // empty dialog is still reported by hasOnFailEvent.
        return dialogOnFail != string.Empty;
    }
    
    public string getDialogOnFail()
    {
        return dialogOnFail;
    }

    public bool needToWaitTillEnd()
    {
        return waitTillEnd;
    }

}
