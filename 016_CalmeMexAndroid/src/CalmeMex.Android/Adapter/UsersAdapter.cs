/*
 * Binds user authentication candidates to list rows that show an account name and a username,
 * inflating rows with the selecting activity's layout inflater.
 */
using System.Collections.Generic;
using A = Android;
using AW = Android.Widget;
using CalmeMex.Model.Common.V3Api.Authentication;
using CalmeMex.Android.Activities;

namespace CalmeMex.Android
{
    public class UsersAdapter : AW.BaseAdapter<UserAuthenticationCandidate>
    {
        private readonly SelectUserActivity _context;

        /// <summary>
        /// Count, the indexer and GetView read this list directly. Assigning it only stores the
        /// list, so no change notification is raised.
        /// </summary>
        public IList<UserAuthenticationCandidate> Items { get; set; }

        public UsersAdapter(SelectUserActivity context)
            : this(context, new List<UserAuthenticationCandidate>())
        {
        }

        public UsersAdapter(SelectUserActivity context, IList<UserAuthenticationCandidate> items)
        {
            _context = context;

            Items = items;
        }

        /*
         * Methods
         */

        public override UserAuthenticationCandidate this[int position]
        {
            get
            {
                return Items[position];
            }
        }

        public override int Count
        {
            get
            {
                return Items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // Uses the position as the id, so an id names a slot in the list and not a particular
            // user.
            return position;
        }

        public override A.Views.View GetView(int position, A.Views.View convertView, A.Views.ViewGroup parent)
        {
            // A recycled convertView is reused as is. Both text fields are overwritten below, so
            // nothing from the previous user remains.
            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.UserView, null);
            }

            var accountTextView = convertView.FindViewById<AW.TextView>(Resource.Id.AccountNameTextView);
            var usernameTextView = convertView.FindViewById<AW.TextView>(Resource.Id.UsernameTextView);

            var user = Items[position];

            accountTextView.Text = user.AccountName;
            usernameTextView.Text = user.Username;

            return convertView;
        }
    }
}
