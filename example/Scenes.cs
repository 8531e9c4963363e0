/*
 * Puts together in code what a Unity project would keep as scene and prefab assets: a project
 * context kept across loads, the menu scene and the gameplay scene. Each builder makes an inactive
 * root and keeps templates under an inactive "Prefabs" child. It then adds components and fills
 * their serialized fields with Set, and ends in Install. Install registers the installer into a
 * DIContainer, resolves it, injects the root and only then activates it, so components wake with
 * their fields and injections already in place. Scene containers take the project container as
 * parent, and the public properties hand scene objects to the command layer.
 */
using System;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters;
using Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.BottomSelector;
using Peltalix.BrickPuzzle.CodeBase.DI;
using Peltalix.BrickPuzzle.CodeBase.DragAndDrop;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Menu;
using Peltalix.BrickPuzzle.CodeBase.Particles.Data;
using Peltalix.BrickPuzzle.CodeBase.Score;
using Peltalix.BrickPuzzle.CodeBase.Skins;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.BrickPuzzle.CodeBase.Utils;
using Peltalix.DI;
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.Text;
using Peltalix.Tools.Tween.Text.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Assets;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs a Unity project would keep as assets, put together in code: the
    /// project context, the menu (build index 0) and the gameplay scene (build index 1).
    /// </summary>
    public partial class Game
    {
        /// <summary>
        /// Cells sit on layer 8 and the hold placeholder on layer 9; the masks given to bricks and
        /// figures are built from these, as 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 = 512.
        /// </summary>
        private const int FieldLayer = 8;
        private const int HoldLayer = 9;

        /// <summary>
        /// One shared pair of blank sprites is used by the level buttons and every progress star,
        /// so Show prints these names whichever star state is set.
        /// </summary>
        private static readonly Sprite StarFill = new() { name = "StarFill" };
        private static readonly Sprite StarEmpty = new() { name = "StarEmpty" };

        /// <summary>
        /// Kept so each scene built later can make its container a child of this one.
        /// </summary>
        private DIContainer _projectContainer;

        /// <summary>
        /// Holds whichever container Install used last, so after a scene load it is that scene's
        /// container.
        /// </summary>
        public DIContainer SceneContainer { get; private set; }
        public SoundManager Sound { get; private set; }
        /// <summary>
        /// Set at the start of each scene builder; FigureIn and Show compare it with "gameplay".
        /// </summary>
        public string Scene { get; private set; }
        public FieldGrid Field { get; private set; }
        public FigurePlaceholder[] Slots { get; private set; }
        public TempFigurePlaceholder Hold { get; private set; }
        public FigurePlaceholder DotPlace { get; private set; }

        private void BuildProject()
        {
            var root = new GameObject("ProjectContext");
            // The root stays inactive while it is filled and becomes active only in Install;
            // DontDestroyOnLoad keeps it through scene loads.
            root.SetActive(false);
            Object.DontDestroyOnLoad(root);
            Transform prefabs = Hidden("Prefabs", root.transform);

            var camera = Make("Main Camera", root.transform, typeof(Camera)).GetComponent<Camera>();
            // An orthographic half-height of 10 world units, viewed from z -10, keeps the board at
            // y 2, the offer row at y -4.5 and the hold at y -8 on screen for pointer mapping.
            camera.orthographicSize = 10;
            camera.transform.position = new Vector3(0, 0, -10);

            Sound = Make("Sounds", root.transform, typeof(SoundManager)).GetComponent<SoundManager>();
            // One AudioSource child per SoundType value, named after the value, is paired with its
            // type in the sound manager's list.
            Sound.Set("_sounds", Enum.GetValues<SoundType>().Select(type => new AudioSourceByType
            {
                Type = type,
                Source = Make(type.ToString(), Sound.transform, typeof(AudioSource)).GetComponent<AudioSource>(),
            }).ToArray());

            // Built in memory instead of from a data file because its entries refer to
            // ParticleSystem objects made here; only the Background system loops.
            var particles = ScriptableObject.CreateInstance<ParticlesRepository>();
            foreach (ParticleType type in Enum.GetValues<ParticleType>())
            {
                var system = Make(type.ToString(), prefabs, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                var main = system.main;
                main.loop = type == ParticleType.Background;
                particles.ParticlesData.Add(new ParticleReference { Type = type, ParticleSystem = system });
            }

            // The animated text template gets its own TMP_Text wired in, and the default text
            // settings set size 60.
            var animatedText = MakeUI("AnimatedText", prefabs, typeof(TMP_Text), typeof(AnimatedText));
            animatedText.GetComponent<AnimatedText>().Set("_text", animatedText.GetComponent<TMP_Text>());
            var textSettings = ScriptableObject.CreateInstance<DefaultAnimatedTextSettings>();
            textSettings.AnimatedTextSettings.Size = 60;

            // The repositories are read from data files under the program's base directory; every
            // serialized field is set before Install registers the installer.
            var installer = root.AddComponent<ProjectInstaller>()
                .Set("_skinRepository", Load<SkinRepository>("Skins/Data/SkinRepository.json"))
                .Set("_levelsRepository", Load<LevelsRepository>("Levels/Data/LevelsRepository.json"))
                .Set("_particlesRepository", particles)
                .Set("_prefabText", animatedText.GetComponent<AnimatedText>())
                .Set("_defaultAnimatedTextSettings", textSettings)
                .Set("_soundManager", Sound);
            // Created before Install so that both scene builders can use it as their parent
            // container.
            _projectContainer = new DIContainer();
            Install(installer, _projectContainer, root);
        }

        private void BuildMenu()
        {
            Scene = "menu";
            var root = new GameObject("Menu");
            root.SetActive(false);
            // Templates under this inactive holder never wake and never print.
            Transform prefabs = Hidden("Prefabs", root.transform);
            var canvas = MakeUI("Canvas", root.transform).transform;
            Skinned<SkinChangerImage>(MakeUI("Background", canvas, typeof(Image)), SkinType.Background);
            var ui = MakeUI("UI", canvas, typeof(UIService)).GetComponent<UIService>();

            // Only the main screen starts shown; the levels screen and the select popup start
            // inactive.
            var main = Window<MainScreen>(ui.transform, true);
            Skinned<SkinChangerImage>(MakeUI("GameIcon", main.transform, typeof(Image)), SkinType.GameIcon);
            main.Set("_playInfinity", MakeButton("PlayInfinity", main.transform)).Set("_openLevelPanel", MakeButton("OpenLevelPanel", main.transform));

            // The level button template lives under the hidden prefab holder and is handed to the
            // levels screen, together with the "Levels" transform.
            var level = MakeButton("Level", prefabs);
            var number = Text("LevelNumber", level.transform);
            var stars = MakeUI("Stars", level.transform);
            level.gameObject.AddComponent<LevelButton>()
                .Set("_levelNumber", number)
                .Set("_starsContainer", stars)
                .Set("_lockContainer", MakeUI("Lock", level.transform))
                .Set("_stars", Enumerable.Range(0, 3).Select(i => MakeUI("Star" + i, stars.transform, typeof(Image)).GetComponent<Image>()).ToArray())
                .Set("_fillStar", StarFill)
                .Set("_emptyStar", StarEmpty);

            var levels = Window<LevelsScreen>(ui.transform, false);
            levels.Set("_back", MakeButton("Back", levels.transform)).Set("_levelButton", level.GetComponent<LevelButton>())
                .Set("_parent", MakeUI("Levels", levels.transform).transform);

            var select = Window<SelectLevelPopup>(ui.transform, false);
            select.Set("_levelNumberText", Text("LevelNumber", select.transform))
                .Set("_goal", Text("Goal", select.transform))
                .Set("_progressFirstStar", Star("FirstStar", select.transform))
                .Set("_progressSecondStar", Star("SecondStar", select.transform))
                .Set("_progressThirdStar", Star("ThirdStar", select.transform))
                .Set("_exitButton", MakeButton("Exit", select.transform))
                .Set("_playButton", MakeButton("Play", select.transform));

            // The menu installer only needs the UI service; its container is a child of the
            // project container.
            var installer = Make("Installer", root.transform, typeof(MenuInstaller)).GetComponent<MenuInstaller>().Set("_uiService", ui);
            Install(installer, new DIContainer(_projectContainer), root);
        }

        private void BuildGameplay()
        {
            Scene = "gameplay";
            var root = new GameObject("Gameplay");
            root.SetActive(false);
            Transform prefabs = Hidden("Prefabs", root.transform);

            // The brick template's hit-count text starts inactive, and its target mask selects
            // only layer 8, where the cell colliders sit.
            var brick = Make("Brick", prefabs, typeof(SpriteRenderer), typeof(Brick), typeof(SkinChangerSpriteRenderer));
            var hits = Make("Hits", brick.transform, typeof(TMP_Text));
            hits.SetActive(false);
            brick.GetComponent<Brick>().Set("_targetLayer", (LayerMask)(1 << FieldLayer)).Set("_textField", hits.GetComponent<TMP_Text>());
            Skinned<SkinChangerSpriteRenderer>(brick, SkinType.Brick);

            var cell = Make("Cell", prefabs, typeof(SpriteRenderer), typeof(BoxCollider), typeof(FieldGridItem), typeof(SkinChangerSpriteRenderer));
            cell.layer = FieldLayer;
            // A thin 1 × 1 box collider gives each cell a hit area on the field layer.
            cell.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
            Skinned<SkinChangerSpriteRenderer>(cell, SkinType.EmptyBrick);

            var preview = Make("Preview", prefabs, typeof(SpriteRenderer), typeof(SkinChangerColorSpiteRenderer));
            Skinned<SkinChangerColorSpiteRenderer>(preview, SkinType.ColorProgressBrick);

            // The figure template holds its own collider, drag-and-drop, scaler and Figure; its
            // target mask selects only layer 9, where the hold's collider sits.
            var figure = Make("Figure", prefabs, typeof(BoxCollider), typeof(DragAndDropObject), typeof(AspectRatioScaler), typeof(Figure));
            var rotateIcon = Make("RotateIcon", figure.transform, typeof(SpriteRenderer));
            rotateIcon.SetActive(false);
            // The figure is given a Field child, the brick template, the hidden rotate icon, its
            // own scaler and the preview template.
            figure.GetComponent<Figure>()
                .Set("_field", Make("Field", figure.transform).transform)
                .Set("_itemPrefab", brick.GetComponent<Brick>())
                .Set("_targetLayer", (LayerMask)(1 << HoldLayer))
                .Set("_rotateSprite", rotateIcon.GetComponent<SpriteRenderer>())
                .Set("_aspectRatioScaler", figure.GetComponent<AspectRatioScaler>())
                .Set("_previewBrick", preview);

            // FiguresList comes first, so it listens before the board has loaded.
            var figuresList = Make("FiguresList", root.transform, typeof(FiguresList)).GetComponent<FiguresList>();
            // The states controller gets two children, Offer as the default state and DotState as
            // the booster state. DotState starts inactive, so FigureIn("dot") gives null until it
            // is switched on.
            var states = Make("FigureStates", root.transform, typeof(FigureListStatesController));
            var offer = Make("Offer", states.transform, typeof(HorizontalWorldLayoutGroup));
            offer.transform.position = new Vector3(0, -4.5f);
            // The offer row sits at y -4.5, with its three slots spaced 2 units apart and not
            // aligned to the left.
            offer.GetComponent<HorizontalWorldLayoutGroup>().Set("_spacing", 2f).Set("_alignToLeft", false);
            Slots = Enumerable.Range(0, 3).Select(i => Placeholder<FigurePlaceholder>("slot" + i, offer.transform)).ToArray();
            var dotState = Make("DotState", states.transform, typeof(BrickBoosterPlace));
            dotState.SetActive(false);
            DotPlace = Placeholder<FigurePlaceholder>("dot", dotState.transform);
            // The dot place sits at the same height as the offer row.
            DotPlace.transform.position = new Vector3(0, -4.5f);
            dotState.GetComponent<BrickBoosterPlace>().Set("_figurePrefab", figure.GetComponent<Figure>()).Set("_place", DotPlace);
            states.GetComponent<FigureListStatesController>().Set("_defaultState", offer).Set("_boosterState", dotState);

            // The hold lives under the scene root, outside the states controller, so switching
            // between offer and dot leaves it active. Its 3 × 3 collider sits on the hold layer at
            // y -8.
            Hold = Placeholder<TempFigurePlaceholder>("hold", root.transform);
            Hold.transform.position = new Vector3(0, -8f);
            Hold.gameObject.layer = HoldLayer;
            Hold.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 0.1f);
            // FiguresList gets the figure template, the three slots and the hold, given as the
            // base placeholder type.
            figuresList.Set("_figurePrefab", figure.GetComponent<Figure>()).Set("_places", Slots).Set("_tempPlace", (FigurePlaceholder)Hold);

            Field = Make("FieldGrid", root.transform, typeof(FieldGrid)).GetComponent<FieldGrid>();
            // The board sits at y 2 and builds its cells from the cell template under its own
            // Field child.
            Field.transform.position = new Vector3(0, 2f);
            Field.Set("_field", Make("Field", Field.transform).transform).Set("_itemPrefab", cell.GetComponent<FieldGridItem>());
            var canvas = MakeUI("Canvas", root.transform).transform;
            Skinned<SkinChangerImage>(MakeUI("Background", canvas, typeof(Image)), SkinType.Background);
            // The moves view starts before the controller, which announces a resumed level's moves left at once.
            var moves = MakeUI("Moves", canvas, typeof(MovesCountEnable), typeof(MovesCountView));
            moves.GetComponent<MovesCountView>().Set("_movesCountText", Text("MovesCount", moves.transform));
            // The brick controller gets the same brick template that the figures use.
            var controller = Make("FieldBrickController", root.transform, typeof(FieldBrickController)).GetComponent<FieldBrickController>()
                .Set("_brickPrefab", brick.GetComponent<Brick>());

            var scoreHandler = Make("ScoreHandler", root.transform, typeof(ScoreHandler)).GetComponent<ScoreHandler>()
                .Set("_comboParent", MakeUI("Combo", canvas).transform);
            BuildHeader(canvas);

            // One button per BoosterType, named after the value. BackMove gets BackMoveBoosterView
            // and every other type DurationBoosterView; each view uses the button's own Image as
            // its background.
            foreach (BoosterType type in Enum.GetValues<BoosterType>())
            {
                var button = MakeButton(type.ToString(), canvas);
                BoosterView view = type == BoosterType.BackMove ? button.gameObject.AddComponent<BackMoveBoosterView>() : button.gameObject.AddComponent<DurationBoosterView>();
                view.Set("_type", type).Set("_button", button).Set("_amount", Text("Amount", button.transform))
                    .Set("_image", MakeUI("Icon", button.transform, typeof(Image)).GetComponent<Image>()).Set("_background", button.GetComponent<Image>());
            }

            // The UI service comes after the boosters among the canvas children, so its windows
            // draw over them and are listed after them.
            var ui = MakeUI("UI", canvas, typeof(UIService)).GetComponent<UIService>();
            var pause = Window<PausePopup>(ui.transform, false);
            var sound = MakeButton("Sound", pause.transform);
            // The pause popup's sound button holds SoundOn and SoundOff children, which the popup
            // gets as its on and off markers.
            pause.Set("_closeButton", MakeButton("Close", pause.transform)).Set("_playButton", MakeButton("Play", pause.transform)).Set("_soundButton", sound)
                .Set("_soundActive", MakeUI("SoundOn", sound.transform)).Set("_soundDisable", MakeUI("SoundOff", sound.transform));
            // The pause popup also gets Reload and Exit buttons through the same helper.
            ResultButtons(pause, false);
            var loseInfinity = ResultButtons(Window<LoseInfinityPopup>(ui.transform, false), false);
            loseInfinity.Set("_bestScoreText", Text("BestScoreText", loseInfinity.transform));
            var loseLevel = ResultButtons(Window<LoseLevelPopup>(ui.transform, false), false);
            loseLevel.Set("_levelNumberText", Text("LevelNumberText", loseLevel.transform));
            // Only the win popup gets a NextLevel button.
            var win = ResultButtons(Window<WinLevelPopup>(ui.transform, false), true);
            win.Set("_levelNumberText", Text("LevelNumberText", win.transform)).Set("_progressFirstStar", Star("FirstStar", win.transform))
                .Set("_progressSecondStar", Star("SecondStar", win.transform)).Set("_progressThirdStar", Star("ThirdStar", win.transform));
            Make("StateGameUIService", root.transform, typeof(StateGameUIService));

            // The data files are read again each time gameplay is built, so every load starts from
            // fresh repository objects.
            var installer = Make("Installer", root.transform, typeof(BrickPuzzleInstaller)).GetComponent<BrickPuzzleInstaller>()
                .Set("_fieldGrid", Field)
                .Set("_gridSettings", Load<GridSettings>("Field/Grid/Data/GridSettings.json"))
                .Set("_figuresList", figuresList)
                .Set("_figuresRepository", Load<FiguresRepository>("Field/Figures/Data/FiguresRepository.json"))
                .Set("_uiService", ui)
                .Set("_scoreHandler", scoreHandler)
                .Set("_fieldBrickController", controller)
                .Set("_boostersRepository", Load<BoostersRepository>("Boosters/Data/BoostersRepository.json"))
                .Set("_figureListStatesController", states.GetComponent<FigureListStatesController>());
            // Each gameplay load gets a new container, chained to the project container.
            Install(installer, new DIContainer(_projectContainer), root);
        }

        private void BuildHeader(Transform canvas)
        {
            var header = MakeUI("Header", canvas, typeof(ScoreInitializer));
            // The header holds two containers, Infinity with the score and best score, and Level
            // with the score line, both handed to the ScoreInitializer.
            Skinned<SkinChangerImage>(MakeUI("TitleBackground", header.transform, typeof(Image)), SkinType.BackgroundTitleGameplay);
            var infinity = MakeUI("Infinity", header.transform, typeof(LayoutGroup));
            infinity.AddComponent<ScoreView>().Set("_scoreText", Text("ScoreText", infinity.transform));
            infinity.AddComponent<BestScoreView>().Set("_scoreText", Text("BestScoreText", infinity.transform)).Set("_layoutGroup", infinity.GetComponent<LayoutGroup>());

            var level = MakeUI("Level", header.transform, typeof(ScoreLine));
            Skinned<SkinChangerImage>(MakeUI("LineBackground", level.transform, typeof(Image)), SkinType.ProgressLineBackground);
            var fill = MakeUI("FillLine", level.transform, typeof(Image), typeof(SkinChangerColor));
            Skinned<SkinChangerColor>(fill, SkinType.ProgressLineColor);
            // The fill line gets a named sprite so Show lists it. Its x anchors both start at 0
            // while its y anchors span 0 to 1, so Show prints its width, 0% at first.
            fill.GetComponent<Image>().sprite = new Sprite { name = "Line" };
            ((RectTransform)fill.transform).anchorMin = new Vector2(0, 0);
            ((RectTransform)fill.transform).anchorMax = new Vector2(0, 1);
            level.GetComponent<ScoreLine>()
                .Set("_firstStar", Star("FirstStar", level.transform))
                .Set("_secondStar", Star("SecondStar", level.transform))
                .Set("_thirdStar", Star("ThirdStar", level.transform))
                .Set("_firstSeparator", MakeUI("FirstSeparator", level.transform).transform)
                .Set("_secondSeparator", MakeUI("SecondSeparator", level.transform).transform)
                .Set("_fillLine", fill.GetComponent<Image>())
                .Set("_goalScore", Text("GoalScore", level.transform));

            header.GetComponent<ScoreInitializer>()
                .Set("_infinityContainer", infinity)
                .Set("_levelContainer", level)
                .Set("_scoreLine", level.GetComponent<ScoreLine>())
                .Set("_title", Text("Title", header.transform))
                .Set("_pauseButton", MakeButton("Pause", header.transform));
        }

        /// <summary>
        /// Runs the installer into its container, injects the scene, then wakes it, as a scene's DI context does.
        /// </summary>
        private void Install(MonoInstaller installer, DIContainer container, GameObject root)
        {
            // The container is set on the installer before Register. Resolving, then injecting the
            // root, then activating it is the order a scene's DI context follows, so no component
            // wakes before its dependencies are injected.
            SceneContainer = installer.Container = container;
            installer.Register();
            container.ResolveAll();
            container.InjectGameObject(root);
            root.SetActive(true);
        }

        /// <summary>
        /// Makes an inactive holder; anything under it stays asleep and is skipped by Show.
        /// </summary>
        private static Transform Hidden(string name, Transform parent)
        {
            var holder = Make(name, parent);
            holder.SetActive(false);
            return holder.transform;
        }

        private static void Skinned<T>(GameObject target, SkinType type) where T : Component
        {
            (target.GetComponent<T>() ?? target.AddComponent<T>()).Set("SkinType", type);
        }

        private static T Window<T>(Transform parent, bool shown) where T : BaseWindow
        {
            // Each window is named after its type, gets an Image for the popup background skin,
            // and is shown or hidden as the flag says.
            var window = MakeUI(typeof(T).Name, parent, typeof(T));
            Skinned<SkinChangerImage>(window.AddComponent<Image>().gameObject, SkinType.BackgroundPopup);
            window.SetActive(shown);
            return window.GetComponent<T>();
        }

        private static T ResultButtons<T>(T popup, bool nextLevel) where T : BaseGamePlayPopup
        {
            // Only popups of the BaseResultGameplayPopup kind get a score text.
            if (popup is BaseResultGameplayPopup)
            {
                popup.Set("_scoreText", Text("ScoreText", popup.transform));
            }

            if (nextLevel)
            {
                popup.Set("_nextLevelButton", MakeButton("NextLevel", popup.transform));
            }

            // Every popup passed in gets Reload and Exit buttons, and the popup is returned so
            // callers can set more fields.
            return popup.Set("_reloadButton", MakeButton("Reload", popup.transform)).Set("_exitButton", MakeButton("Exit", popup.transform));
        }

        private static Button MakeButton(string name, Transform parent)
        {
            // A button is made with an Image as its graphic, a Button and a ButtonSound, and uses
            // the menu button skin.
            var button = MakeUI(name, parent, typeof(Image), typeof(Button), typeof(ButtonSound));
            Skinned<SkinChangerImage>(button, SkinType.MenuButton);
            return button.GetComponent<Button>();
        }

        private static TMP_Text Text(string name, Transform parent)
        {
            // Labels are RectTransform objects, so Show prints them, and they use the
            // fonts-and-icons colour skin.
            var text = MakeUI(name, parent, typeof(TMP_Text));
            Skinned<SkinChangerColor>(text, SkinType.FontsIconsColor);
            return text.GetComponent<TMP_Text>();
        }

        private static T Placeholder<T>(string name, Transform parent) where T : FigurePlaceholder
        {
            // The placeholder's own SpriteRenderer serves as its placeholder icon, and a hidden
            // RotationIcon child is added as its rotation icon.
            var placeholder = Make(name, parent, typeof(SpriteRenderer), typeof(T));
            Skinned<SkinChangerSpriteRenderer>(placeholder, SkinType.Place);
            var icon = Make("RotationIcon", placeholder.transform, typeof(SpriteRenderer));
            icon.SetActive(false);
            return placeholder.GetComponent<T>().Set("_rotationIcon", icon.GetComponent<SpriteRenderer>())
                .Set("_placeholderIcon", placeholder.GetComponent<SpriteRenderer>());
        }

        private static ProgressStar Star(string name, Transform parent)
        {
            var star = MakeUI(name, parent, typeof(ProgressStar));
            var burst = MakeUI("Burst", star.transform, typeof(StarParticle));
            var spark = MakeUI("Spark", burst.transform, typeof(Image));
            spark.SetActive(false);
            // The spark image is a hidden template under Burst. The burst settings are given as
            // from/to ranges: 4 to 8 sparks, 0.4 to 0.8 seconds, scale 0.5 to 1, offsets from
            // (-50, -50) to (50, 50), with OutCubic easing.
            burst.GetComponent<StarParticle>().Set("_particle", spark).Set("_amountFrom", 4).Set("_amountTo", 8)
                .Set("_timeFrom", 0.4f).Set("_timeTo", 0.8f).Set("_scaleFrom", 0.5f).Set("_scaleTo", 1f).Set("_rotationTo", 180f)
                .Set("_targetFrom", new Vector2(-50, -50)).Set("_targetTo", new Vector2(50, 50))
                .Set("_timeColorFrom", 0.4f).Set("_timeColorTo", 0.8f).Set("_easy", Easy.OutCubic);
            // Each star gets its Star image, the shared empty and filled sprites, and its burst.
            return star.GetComponent<ProgressStar>().Set("_star", MakeUI("Star", star.transform, typeof(Image)).GetComponent<Image>())
                .Set("_emptyStarSprite", StarEmpty).Set("_fillStarSprite", StarFill).Set("_starParticle", burst.GetComponent<StarParticle>());
        }
    }
}
