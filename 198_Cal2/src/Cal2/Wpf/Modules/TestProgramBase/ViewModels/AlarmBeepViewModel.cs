/*
 * Shows a modal warning dialog while beeping for a fixed number of cycles, then closes that
 * dialog. ShowAlarm resets CountDown from InitCountDown and starts a background thread that beeps
 * and decrements CountDown once per cycle. It then opens AlarmBeepView modally, with this object
 * as the data context. When the count reaches zero, the thread runs CloseAlarm through the
 * dispatcher. The OK command also runs CloseAlarm, which sets CountDown to 0 so the beep loop
 * stops after its current cycle. CloseDelegateMethod must be assigned before closing, because
 * CloseAlarm invokes it and any exception there is only logged. DUTNoteInfo is a serializable,
 * bindable pair of a device name and a note.
 */
using System;
using System.Threading;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.TestProgramBase.Views;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class AlarmBeepViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }        
        public CloseDelegateCommand CloseDelegateMethod { get; set; }

        private string _Title = "警告";
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        private bool _IsNotRemindAgain = false;
        public bool IsNotRemindAgain
        {
            get { return _IsNotRemindAgain; }
            set { SetPropertyValue(ref _IsNotRemindAgain, value, "IsNotRemindAgain"); }
        }

        private int _CountDown = 7;
        public int CountDown
        {
            get
            {
                return _CountDown;
            }
            set
            {
                SetPropertyValue(ref _CountDown, value, "CountDown");
            }
        }

        private int _InitCountDown = 7;
        public int InitCountDown
        {
            get
            {
                return _InitCountDown;
            }
            set
            {
                SetPropertyValue(ref _InitCountDown, value, "InitCountDown");
                // Setting InitCountDown also resets the live count, so assigning 5 makes CountDown
                // show 5 at once.
                CountDown = InitCountDown;
            }
        }

        private string _AlarmMessage = "超出报警温度！";
        public string AlarmMessage
        {
            get { return _AlarmMessage; }
            set { SetPropertyValue(ref _AlarmMessage, value, "AlarmMessage"); }
        }

        public AlarmBeepViewModel()
        {
            OKCommand = new DelegateCommand(CloseAlarm);
        }

        public AlarmBeepViewModel(string alarmMessage, int countDown)
            : this()
        {
            this.AlarmMessage = alarmMessage;
            this.InitCountDown = countDown;
        }

        public void ShowAlarm()
        {
            try
            {
                // When IsNotRemindAgain is true, neither the sound nor the dialog is produced.
                if (IsNotRemindAgain == false)
                {
                    CountDown = InitCountDown;
                    Thread t = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            // Each pass plays four 250 ms tones, about one second, so a count of 7
                            // beeps for roughly seven seconds unless CloseAlarm zeroes the count
                            // first.
                            while (CountDown > 0)
                            {
                                Console.Beep(3000, 250);
                                Console.Beep(2000, 250);
                                Console.Beep(1000, 250);
                                Console.Beep(2000, 250);
                                CountDown--;
                            }
                            // Closing is marshalled to the dispatcher so the dialog owned by the
                            // UI thread is closed there and not from this background thread.
                            DispatcherInvoke(() =>
                            {
                                CloseAlarm();
                            });
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }));
                    // A background thread does not keep the process alive if the application exits
                    // while the alarm is still sounding.
                    t.IsBackground = true;
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();

                    AlarmBeepView view = new AlarmBeepView();
                    view.DataContext = this;
                    // ShowDialog blocks until the view closes, so the beep thread is started
                    // before it, and ShowAlarm returns only after the alarm is dismissed or times
                    // out.
                    view.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public void ShowAlarm(string title, string alarmMessage, int countDown)
        {
            try
            {
                this.Title = title;
                // This setter already resets CountDown, and ShowAlarm resets it again before it
                // starts beeping.
                this.InitCountDown = countDown;
                this.AlarmMessage = alarmMessage;
                ShowAlarm();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public void CloseAlarm()
        {
            try
            {
                // Zeroing the count makes the beep thread leave its loop after the current cycle
                // when the user closes the dialog early.
                CountDown = 0;
                this.CloseDelegateMethod();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
    /// <summary>
    /// Bindable record pairing a device name with a free-text note; it is marked serializable so it
    /// can be serialized along with its values.
    /// </summary>
    [Serializable]
    public class DUTNoteInfo : SimpleViewModel
    {
        private string _DUTName;

        public string DUTName
        {
            get { return _DUTName; }
            set { SetPropertyValue(ref _DUTName, value, "DUTName"); }
        }
        private string _Note;

        public string Note
        {
            get { return _Note; }
            set { SetPropertyValue(ref _Note, value, "Note"); }
        }

        public DUTNoteInfo(string name, string note)
        {
            this.DUTName = name;
            this.Note = note;
        }
    }
}
