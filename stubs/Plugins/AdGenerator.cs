// Stand-in for the ad service's entry point AdGenerator (outside code); not the real ad SDK: it never has an ad unless a test sets one.
using System;
using System.Threading;

public static class AdGenerator
{
    // Stand-in only: set by a test's own call, and seen only in that test's flow (a test running
    // beside it keeps the failed show).
    private static readonly AsyncLocal<AdStateResult?> s_ResultForTest = new AsyncLocal<AdStateResult?>();

    public static bool Static_CanShowAnyAD(bool force)
    {
        return IsAdReadyForTest();
    }

    public static bool Static_CanShowAnyAD(bool force, int priority)
    {
        return IsAdReadyForTest();
    }

    /// <summary>
    /// Reports at once: Error (the show failed), or the result a test set with SetNextResultForTest.
    /// </summary>
    public static void Static_ShowAnyAD(bool force, int priority, Action<AdStateResult> callback)
    {
        AdStateResult result = s_ResultForTest.Value ?? AdStateResult.Error;

        if (callback != null)
            callback(result);
    }

    /// <summary>
    /// Stand-in only, for tests: every show after this call, in the calling test, reports result
    /// (until the test calls it again), and with Finish or Skip an ad is ready (Static_CanShowAnyAD
    /// is true). Call it from the test's own body.
    /// </summary>
    public static void SetNextResultForTest(AdStateResult result)
    {
        s_ResultForTest.Value = result;
    }

    /// <summary>
    /// Without a test's call no ad is ever ready.
    /// </summary>
    private static bool IsAdReadyForTest()
    {
        AdStateResult? result = s_ResultForTest.Value;
        return result == AdStateResult.Finish || result == AdStateResult.Skip;
    }
}
