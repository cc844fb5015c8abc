/*
 * Shows a date picker dialog and passes the chosen date to a callback. NewInstance stores the
 * callback, and OnCreateDialog opens the dialog at the date in Arguments when present, or at
 * today. OnDateSet turns the picked date into a UTC midnight DateTime for the callback.
 */
using System;

using Android.App;
using Android.OS;

namespace PCVCClientApp
{
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Evaluates to "X:DATEPICKERFRAGMENT".
        /// </summary>
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        /// <summary>
        /// Starts as an empty delegate, so a fragment made with the plain constructor still has a
        /// handler for OnDateSet to call.
        /// </summary>
        Action<DateTime> _dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            DatePickerFragment frag = new DatePickerFragment();
            frag._dateSelectedHandler = onDateSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently;
            int year, month, day;
            if (Arguments != null)
            {
                // Month in Arguments is 1-based while DatePickerDialog takes 0-based months, so
                // March (3) opens as 2.
                year = Arguments.GetInt("Year");
                month = Arguments.GetInt("Month");
                day = Arguments.GetInt("Day");
           
                currently = DateTime.Now;
                DatePickerDialog dialogfirst = new DatePickerDialog(Activity, this, year, month - 1, day);
                // clear current argument after this code run once.
                Arguments = null;
                return dialogfirst;
			}
			currently = DateTime.Now;
            return new DatePickerDialog(Activity, this, currently.Year, currently.Month - 1, currently.Day);
        }

        public void OnDateSet(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Adds 1 back to the 0-based month, so picking index 2 gives March at 00:00:00 UTC.
            DateTime selectedDate = new DateTime(year, monthOfYear+1, dayOfMonth, 0, 0, 0, DateTimeKind.Utc);			
            _dateSelectedHandler(selectedDate);
        }
    }
}
