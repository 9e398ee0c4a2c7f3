using SYRIVO.GameShared;

/// <summary>
/// The client's way to the game engine. Initialize builds the Engine on the loaded configuration
/// and the current player, then the statics give its models.
/// </summary>
public class Economy {

	public static Economy Instance { get; } = new Economy();

	public static Engine Engine { get; private set; }

	public static EconomyModel Model { get { return Engine.Economy; } }
	public static SpinnerModel Spinner { get { return Engine.Spinner; } }
	public static StealModel Steal { get { return Engine.Steal; } }
	public static PerkModel Perk { get { return Engine.Perk; } }
	public static SynergyModel Synergies { get { return Engine.Synergies; } }
	public static PlayerLevelModel PlayerLevel { get { return Engine.PlayerLevel; } }
	public static PvPEvents PvPEvents { get { return Engine.PvPEvents; } }

	/// <summary>
	/// The engine's events reach GameProgress's events and OperationRecorder, which also records
	/// the engine's operations. The tutorial is carried out by ClientViewState.
	/// </summary>
	public void Initialize() {
		Engine = new Engine(true, SingletonPersistentBehaviour<GameData>.Instance.Data, GameProgress.Current,
			new ClientEventHandler(), SingletonBehaviour<Analytics>.Instance, new ClientServerDataHandler(), new ClientDebugLog());

		OperationRecorder recorder = SingletonBehaviour<OperationRecorder>.Instance;
		if (recorder != null) {
			Engine.OperationRecorder = recorder;
			Engine.Distributor.AddListener(recorder);
		}

		// A view state that comes later, with the main scene, joins in its Awake.
		ClientViewState viewState = SingletonBehaviour<ClientViewState>.Instance;
		if (viewState != null) {
			JoinViewState(viewState);
		}
	}

	public static void JoinViewState(ClientViewState viewState) {
		viewState.SetEngine(Engine);
		viewState.TutorialModel = Engine.Tutorial;
		Engine.Tutorial.ViewState = viewState;
	}
}
