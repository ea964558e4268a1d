/*
 * Help window with one tab toggle per topic, each toggle showing its matching page. Open toggles
 * the window: if hidden, it shows the requested page (How to Play by default) and activates the
 * window; if already visible, it closes it. ShowPage hides every page first, so at most one page
 * is active, then refreshes the layout and scrolls back to the top.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels {
	public class UIHelp : UIWindow {

        public Button Close;

        public ScrollRect HelpScroll;
		public VerticalLayoutGroup VList;

        public Toggle HowToPlay;
        public Toggle Hints;
		public Toggle MainScreen;
		public Toggle Create;
        public Toggle Extractor;
        public Toggle Factory;
        public Toggle Transportation;
        public Toggle Cities;
        public Toggle Warehouse;
        public Toggle Progress;

        public GameObject PageHowToPlay;
        public GameObject PageHints;
        public GameObject PageMainScreen;
        public GameObject PageCreate;
        public GameObject PageExtractor;
        public GameObject PageFactory;
        public GameObject PageTransportation;
        public GameObject PageCities;
        public GameObject PageWarehouse;
        public GameObject PageProgress;

        /// <summary>
        /// All pages sit in one array so HidePages can turn them off in a loop; pL caches its
        /// length and pI is the loop index.
        /// </summary>
        private GameObject[] pages;
        private int pI, pL;

        public void Awake() {
			Close.onClick.AddListener(CloseWindow);

            // The array order matches the toggle wiring, but ShowPage picks pages by its switch,
            // not by index.
            pages = new GameObject[] { PageHowToPlay, PageHints, PageMainScreen, PageCreate, PageExtractor, PageFactory, PageTransportation, PageCities, PageWarehouse, PageProgress };
            pL = pages.Length;
            // A toggle also fires onValueChanged when it is turned off; only the on event switches
            // pages.
            HowToPlay.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.HowToPlay); });
            Hints.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Hints); });
            MainScreen.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.MainScreen); });
            Create.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Create); });
            Extractor.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Extractor); });
            Factory.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Factory); });
            Transportation.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Transportation); });
            Cities.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Cities); });
            Warehouse.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Warehouse); });
            Progress.onValueChanged.AddListener(delegate (bool on) { if (on) ShowPage(HelpType.Progress); });
		}

        /// <summary>
        /// Calling Open while the window is visible closes it and ignores type.
        /// </summary>
        public void Open(HelpType type = HelpType.HowToPlay) {
            if(!gameObject.activeSelf) {
				ShowPage(type);
                gameObject.SetActive(true);
                OpenWindow();
			} else {
				CloseWindow();
			}
		}
        
		private void ShowPage(HelpType type) {
            HidePages();
            // A HelpType with no case here leaves every page hidden.
            switch (type) {
                case HelpType.HowToPlay:
					PageHowToPlay.SetActive(true);
                    break;
                case HelpType.Hints:
                    PageHints.SetActive(true);
                    break;
                case HelpType.MainScreen:
                    PageMainScreen.SetActive(true);
                    break;
                case HelpType.Create:
                    PageCreate.SetActive(true);
                    break;
                case HelpType.Extractor:
                    PageExtractor.SetActive(true);
                    break;
                case HelpType.Factory:
                    PageFactory.SetActive(true);
                    break;
                case HelpType.Transportation:
                    PageTransportation.SetActive(true);
                    break;
                case HelpType.Cities:
                    PageCities.SetActive(true);
                    break;
                case HelpType.Warehouse:
                    PageWarehouse.SetActive(true);
                    break;
                case HelpType.Progress:
                    PageProgress.SetActive(true);
                    break;
            }
			// Layout is recalculated after the page switch so the scroll range fits the new page;
			// a normalized position of 1 is the top of a ScrollRect.
			VList.CalculateLayoutInputVertical();
			HelpScroll.verticalNormalizedPosition = 1;
		}

		private void HidePages() {
            for (pI = pL -1; pI >= 0; pI--) {
                pages[pI].SetActive(false);
            }
		}

		public override void CloseWindow() {
			base.CloseWindow();
			gameObject.SetActive(false);
		}
	}
}
