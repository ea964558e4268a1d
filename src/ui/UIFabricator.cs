/*
 * Shows a fabricator's drill creation on two pages: a select page, where a slot's drillSelected
 * event starts creation, and a drill page that counts down engineers and ingredients. Setup must
 * run before TickUpdate, since both read the fabricator field, and it picks the page from
 * isGathering and isReady. Once ready, Create calls CreateDrill, plays the create animation and
 * returns to the select page after four seconds; Back cancels creation.
 */
using UnityEngine;
using meldenex.industry;
using TMPro;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.ui.components;
using meldenex.utils;
using DG.Tweening;

namespace meldenex.ui
{
	public class UIFabricator : MonoBehaviour, ITickable
	{
		public GameObject SelectPage;
		public GameObject DrillPage;

		public UIFabricatorSlot[] slots;
		
		public TextMeshProUGUI Engineers;
		
		public TextMeshProUGUI Ingredients1Title;
		public Image Ingredients1Icon;
		public TextMeshProUGUI Ingredients1Quantity;
		
		public TextMeshProUGUI Ingredients2Title;
		public Image Ingredients2Icon;
		public TextMeshProUGUI Ingredients2Quantity;

		public TextMeshProUGUI ScreenStatus;
		public Animator lightAnimator;
		public Animator createAnimator;
		
		public UnityEngine.UI.Image Drill;
		public Button Create;
		public GameObject Waiting;
		public Button Back;

		private Fabricator fabricator;

		private const string Ready = "Ready!";

		public void Awake()
		{
			// ShowSelect only toggles pages, so it runs here before any fabricator is bound.
			ShowSelect();

			for (int i = 0, c = slots.Length; i < c; i++)
			{
				slots[i].drillSelected += OnDrillSelect;
			}

			Create.onClick.AddListener(OnCreate);
			Back.onClick.AddListener(OnCancel);
		}

		public void Setup(Fabricator fabricator)
		{
			this.fabricator = fabricator;
			
			//Set drill status

			if (fabricator.isGathering || fabricator.isReady)
			{
				ShowDrill();
			}
			else
			{
				ShowSelect();
			}
		}

		public void TickUpdate()
		{
			if (fabricator.isGathering)
			{
				// Shows what is still missing: a figure of 10 against 7 gathered shows 3, while 10
				// against 12 gives -2 and shows Ready.
				var quantity = fabricator.resource.GetEngineers() - fabricator.engineers;
				if (quantity <= 0)
				{
					Engineers.text = Ready;
				}
				else
				{
					Engineers.text = quantity.ToString();
				}
				
				quantity = fabricator.resource.GetIngredient1Quantity() - fabricator.requirement1;
				if (quantity <= 0)
				{
					Ingredients1Quantity.text = Ready;
				}
				else
				{
					Ingredients1Quantity.text = quantity.ToString();
				}
				
				quantity = fabricator.resource.GetIngredient2Quantity() - fabricator.requirement2;
				if (quantity <= 0)
				{
					Ingredients2Quantity.text = Ready;
				}
				else
				{
					Ingredients2Quantity.text = quantity.ToString();
				}
			}
			else if (fabricator.isReady)
			{
				Engineers.text = Ready;
				Ingredients1Quantity.text = Ready;
				Ingredients2Quantity.text = Ready;
				lightAnimator.SetBool("flash",true);
				ScreenStatus.text = "Press Create!";
				Waiting.gameObject.SetActive(false);
				Create.gameObject.SetActive(true);
			}
		}
		
		private void OnCreate()
		{
			// Ignored until the fabricator is ready, so repeated clicks cannot create a second
			// drill.
			if (fabricator.isReady)
			{
				fabricator.CreateDrill();
				lightAnimator.SetBool("flash",false);
				createAnimator.SetBool("create",true);
				ScreenStatus.text = "Drill ready for use!";
				// Back stays disabled until OnFinishCreate, so creation cannot be cancelled while
				// the create animation plays.
				Back.interactable = false;
				Waiting.gameObject.SetActive(true);
				Create.gameObject.SetActive(false);
				DOVirtual.DelayedCall(4f, OnFinishCreate);
			}
		}

		private void OnDrillSelect(ResourceType type)
		{
			fabricator.StartCreate(type);
			// StartCreate runs first because ShowDrill reads the fabricator's resource, drill type
			// and state.
			ShowDrill();			
		}

		private void OnFinishCreate()
		{
			Back.interactable = true;
			createAnimator.SetBool("create",false);
			ShowSelect();
		}
		
		private void OnCancel()
		{
			ShowSelect();
			// The page switches before CancelCreate; neither step depends on the other.
			fabricator.CancelCreate();
		}
		
		private void ShowSelect()
		{
			SelectPage.SetActive(true);
			DrillPage.SetActive(false);
		}
				
		private void ShowDrill()
		{
			SelectPage.SetActive(false);
			DrillPage.SetActive(true);
			// Ingredient names go through GetTypeString after the enum's ToString.
			Ingredients1Title.text = fabricator.resource.GetIngredient1Type().ToString().GetTypeString();
			Ingredients1Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(fabricator.resource.GetIngredient1Type());
			Ingredients2Title.text = fabricator.resource.GetIngredient2Type().ToString().GetTypeString();
			Ingredients2Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(fabricator.resource.GetIngredient2Type());
			ScreenStatus.text = "Creating " + fabricator.resource.type.ToString().GetTypeString() + " drill!";
			Drill.sprite = GameControl.game.values.graphicAssets.GetDrill(fabricator.drillType);
			Waiting.gameObject.SetActive(fabricator.isGathering);
			Create.gameObject.SetActive(fabricator.isReady);
			// Fills the counters at once instead of waiting for the next tick.
			TickUpdate();
		}
	}
}
