namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// Steps of the self-test dialog (Form_Main.f_SelfTestStatus): NULL when it is closed, STEP1
    /// before the test, STEP2 while it runs, STEP3 once it has finished.
    /// </summary>
    public enum SELFTEST_STEP
    {
        NULL = 0,
        STEP1 = 1,
        STEP2 = 2,
        STEP3 = 3
    }
}
