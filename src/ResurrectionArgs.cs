using System;

/// <summary>
/// Payload of the event raised when a dead unit gets health back.
/// </summary>
public class ResurrectionArgs : EventArgs
{
}
