using System;

/// <summary>
/// What plays a cutscene: it raises StartEvent when the cutscene begins, SkipEvent when the
/// player skips it and PreEndEvent just before it ends.
/// </summary>
public interface ICutsceneEvents
{
    event Action StartEvent;
    event Action SkipEvent;
    event Action PreEndEvent;
}
