namespace MySchedular.ViewModels
{
    using Caliburn.Micro;

    public class IdentifiableItemViewModel : PropertyChangedBase
    {
        protected string _id;
        /// <summary>
        /// Plain auto-property: changing Id raises no PropertyChanged notification.
        /// </summary>
        public string Id
        {
            get; set;
        }
    }
}
