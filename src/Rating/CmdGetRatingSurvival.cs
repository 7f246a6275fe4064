using UnityEngine;
using Rating;

namespace Rating
{
    /// <summary>
    /// Rating request whose parsed entries go to the delegate given at construction.
    /// </summary>
    public class CmdGetRatingSurvival : CmdGetRating
    {
        private OnDataRecievedDelegate _recieveCallback;

        public CmdGetRatingSurvival(OnDataRecievedDelegate callback) 
        {
            _recieveCallback = callback;
        }

        protected override void ProcessData(GetRatingInfoView view)
        {
            base.ProcessData(view);

            if (_recieveCallback != null)
            {
                // Gets view.data as parsed, which is empty if the reply lacked entries.
                _recieveCallback(view.data);
            }
        }
    }
}
