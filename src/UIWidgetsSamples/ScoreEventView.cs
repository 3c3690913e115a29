/*
 * Displays score events through a two-list scheme: FullDataSource keeps every event, and
 * DataSource holds the ones shown after the optional filter. Any change to the full list, a new
 * full list, or a new filter calls UpdateDataSource, which clears and refills the shown list.
 * Start, guarded to run once, builds the full list from pre-existing DataSource items when none
 * was assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIWidgets;
using UIWidgets.extensions;
using UnityEngine.UI;


namespace UIWidgetsSamples
{
    public class ScoreEventView: ListViewCustomHeight<ScoreEventLineComponent,ScoreEventLine>
    {
        ObservableList<ScoreEventLine> fullDataSource;

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>Data source.</value>
        public ObservableList<ScoreEventLine> FullDataSource {
            get {
                return fullDataSource;
            }
            // Unsubscribing from the old list first keeps its edits from reaching this view. The
            // rebuild then shows the new list's contents.
            set {
                if (fullDataSource != null){
                    fullDataSource.OnChange -= UpdateDataSource;
                }
                fullDataSource = value;
                if (fullDataSource != null) {
                    fullDataSource.OnChange += UpdateDataSource;
                }
                UpdateDataSource();
            }
        }

        Func<ScoreEventLine,bool> filter;

        public Func<ScoreEventLine,bool> Filter {
            get {
                return filter;
            }
            set {
                filter = value;
                UpdateDataSource();
            }
        }

        /// <summary>
        /// Example: full list [+100 A, +50 B] with a filter on user A shows only [+100 A]; a null
        /// filter shows both. BeginUpdate and EndUpdate group the clear and refill into one update.
        /// </summary>
        void UpdateDataSource()
        {
            DataSource.BeginUpdate();
            DataSource.Clear();
            // A null FullDataSource leaves the view empty.
            if (filter != null && FullDataSource != null)
            {
                DataSource.AddRange(FullDataSource.Where(Filter));
            }
            else if (FullDataSource != null)
            {
                DataSource.AddRange(FullDataSource);
            }
            DataSource.EndUpdate();
            
        }

        /// <summary>
        /// Fill DataSource with values.
        /// </summary>
        bool isStarted = false;
        public override void Start()
        {

            if (isStarted)
            {
                return;
            }
            isStarted = true;
            base.Start();

            // Skipped when a list was assigned earlier. Because the field is set directly, the
            // OnChange handler and first rebuild are wired here by hand.
            if (fullDataSource == null)
            {
                fullDataSource = new ObservableList<ScoreEventLine>(true);
                fullDataSource.AddRange(DataSource);

                fullDataSource.OnChange += UpdateDataSource;

                UpdateDataSource();
            }
        }

        [UnityEngine.SerializeField]
		private ScoreEventView SomeChatView;
		/// <summary>
		/// SomeChatView must be assigned with a non-null full list. The Add rebuilds through
		/// OnChange, then the filter assignment rebuilds again, leaving only matching rows.
		/// </summary>
		public void UsingListView()
		{
			SomeChatView.FullDataSource.Add(new ScoreEventLine(){UserName = "some name", Score = "+100"});
			SomeChatView.Filter = x => x.UserName == "some name";
		}
        protected override void SetData(ScoreEventLineComponent component, ScoreEventLine item) {
            component.SetData(item);
        }

        /// <summary>
        /// Empty overrides: rows keep the colors SetData gave them whatever their highlight or
        /// selection state.
        /// </summary>
        protected override void HighlightColoring(ScoreEventLineComponent component) {

        }
        protected override void SelectColoring(ScoreEventLineComponent component)
        {
        }
        protected override void DefaultColoring(ScoreEventLineComponent component) {
        }
    }
}
