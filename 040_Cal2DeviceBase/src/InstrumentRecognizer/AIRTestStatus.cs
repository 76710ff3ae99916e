/*
 * Enumerates the states of an instrument recognizer's test run, from stopped through testing to
 * aborting.
 */
namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum AIRTestStatus
    {
        Stopped,
        Starting,
        Testing,
        Stopping,
        /// <summary>
        /// The first four members take the values 0 to 3 implicitly, so the explicit values
        /// continue from 4 and stay distinct.
        /// </summary>
        NoTestTask = 4,
        PreviewTest = 5,
        EntryValueTest = 6,
        /// <summary>States the test programs send or receive (the recognizer's task text is parsed by
        /// these names); members of their own, the next values.</summary>
        None = 7,
        Action = 8,
        Collecting = 9,
        StartTask = 10,
        StartTest = 11,
        FinishTest = 12,
        End = 13,
        IT_Fine = 14,
        IT_End = 15,
        Initial = 16,
        NonInitialCompleted = 17,
        CollectionWorking = 18,
        Aborting = 19,
    }
}
