// The engine's part for each game: its scene built in code through the stand-in (objects,
// components, serialized values, blank placeholder sprites and clips), frames, clicks and triggers.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using com.valretia.data;
using com.valretia.ecigame.ui;
using com.valretia.games.endlessrunnergame;
using com.valretia.games.tilematchgame;
using com.valretia.games.whackamole;
using com.valretia.utils;

namespace example
{
    public abstract class Scene
    {
        public const float FrameTime = 0.1f;

        public abstract string Usage { get; }

        /// <summary>A new scene in an empty engine, its first frame not yet run.</summary>
        public static Scene Build(string game)
        {
            Engine.Clear();
            switch (game)
            {
                case "whackamole": return new WhackAMoleScene();
                case "desk": return new DeskScene();
                case "runner": return new RunnerScene();
                case "route": return new RouteScene();
                default: return null;
            }
        }

        public abstract string State();

        /// <summary>Runs one command, false when it is unknown or its number out of range.</summary>
        public virtual bool Run(string[] words)
        {
            float seconds;
            if (words[0] != "wait" || words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
            {
                return false;
            }
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) { Engine.Frame(FrameTime); }
            return true;
        }

        /// <summary>The number N of a command "verb N", or -1 when it is missing or not below count.</summary>
        protected static int Index(string[] words, int count)
        {
            int index;
            return words.Length == 2 && int.TryParse(words[1], out index) && index >= 0 && index < count ? index : -1;
        }

        protected static T Add<T>(string name, Component parent = null) where T : Component, new()
        {
            GameObject obj = new GameObject(name);
            if (parent != null) { obj.transform.SetParent(parent.transform); }
            return obj.AddComponent<T>();
        }

        protected static GameObject[] Objects(string name, int count, bool active)
        {
            return Enumerable.Range(0, count).Select(i => new GameObject(name + i)).Select(o => { o.SetActive(active); return o; }).ToArray();
        }
    }

    /// <summary>The frame both games share: help screen, countdown, lives, sounds, fader and end screens.</summary>
    public abstract class GameScene : Scene
    {
        public readonly GameControllerBase Controller;
        public readonly HelpScreen Help;
        public readonly CountDownTimer Timer;
        public readonly UILives Lives;
        public readonly AudioSource Audio;
        public readonly Image FadeImage;
        public readonly GameObject LoseScreen = Objects("LoseScreen", 1, false)[0];
        public readonly GameObject ActionsScreen = Objects("ActionsScreen", 1, false)[0];
        public readonly GameObject[] Stars = Objects("Star", 3, false);

        protected GameScene(GameControllerBase controller, string livesField)
        {
            Controller = controller;
            Help = Add<HelpScreen>("HelpScreen");
            Help.Set("_btnClose", Add<Button>("BtnClose", Help));
            Timer = Add<CountDownTimer>("Timer").Set("_duration", 20.0f);
            Lives = Add<UILives>("Lives").Set("_lifeIcons", Objects("Life", 3, true));
            Audio = Add<AudioSource>("Audio");
            FadeImage = Add<Image>("FadeImage");
            FadeImage.gameObject.SetActive(false);
            controller.Set("_helpScreen", Help).Set("_countDownTimer", Timer).Set(livesField, Lives)
                .Set("_audioManager", Add<AudioManager>("AudioManager").Set("_audioSource", Audio))
                .Set("_actionStepsAudio", new AudioClip { name = "success" }).Set("_failureAudio", new AudioClip { name = "failure" })
                .Set("_gameOverLoseScreen", LoseScreen).Set("_gameOverActionsScreen", ActionsScreen).Set("_actionsScreenStars", Stars)
                .Set("_scoreTargets", new float[] { 1, 2, 3 })
                .Set("_screenFader", Add<ScreenFader>("Fader").Set("_fadeImage", FadeImage).Set("_fadeTime", 1.0f));
        }

        public override string Usage => "close | pause | resume | wait S";

        public override bool Run(string[] words)
        {
            if (words.Length != 1) { return base.Run(words); }
            switch (words[0])
            {
                case "close": Engine.Click(Help.pCloseButton.gameObject); return true;
                case "pause": Controller.PauseGame(); return true;
                case "resume": Controller.ResumeGame(); return true;
                default: return false;
            }
        }

        public override string State()
        {
            string screen = Help.gameObject.activeSelf ? "help" : LoseScreen.activeSelf ? "lose"
                : ActionsScreen.activeSelf ? "actions " + Stars.Count(s => s.activeSelf) + " stars" : "game";
            Color fade = FadeImage.color;
            string sounds = string.Join(",", Audio.played.Select(c => c.name));
            Audio.played.Clear();
            return string.Format(CultureInfo.InvariantCulture, "time {0:0.0} lives {1} {2} | screen {3} fade {4:0.##},{5:0.##},{6:0.##},{7:0.##} sounds [{8}]",
                Timer.pTimeLeft, Lives.pNumLivesLeft, GameState(), screen, fade.r, fade.g, fade.b, fade.a, sounds);
        }

        protected abstract string GameState();
    }

    /// <summary>Three slots, each with a positive-score mole (weight 3) and a zero-score one (weight 1).</summary>
    public class WhackAMoleScene : GameScene
    {
        public readonly MoleSlot[] Slots;
        public readonly Text CorrectText = Add<Text>("CorrectText");
        public readonly Text IncorrectText = Add<Text>("IncorrectText");

        public WhackAMoleScene() : base(Add<WhackAMoleGameManager>("Manager"), "_livesPanel")
        {
            Slots = Enumerable.Range(0, 3).Select(Slot).ToArray();
            Controller.Set("_slots", Slots).Set("_incorrectClickAudio", new AudioClip { name = "incorrect" })
                .Set("_hud", Add<WhackAMoleHUD>("HUD").Set("_correctScoreText", CorrectText).Set("_incorrectScoreText", IncorrectText))
                .Set("_spawnIntervalMax", 2.0f).Set("_spawnIntervalMin", 0.5f).Set("_spawnIntervalReduction", 0.5f).Set("_waveMoleCount", 3);
        }

        static MoleSlot Slot(int index)
        {
            MoleSlot slot = Add<MoleSlot>("Slot" + index);
            Transform moles = new GameObject("Moles").transform;
            moles.SetParent(slot.transform);
            Add<Mole>("good", moles).Set("_clickScore", 1).Set("_weight", 3);
            Add<Mole>("bad", moles).Set("_clickScore", 0).Set("_weight", 1);
            return slot.Set("_hideTimer", 3.0f).Set("_slotOpenDelay", 0.5f).Set("_molesRoot", moles)
                .Set("_closedImage", Add<Image>("Closed", slot)).Set("_openImage", Add<Image>("Open", slot))
                .Set("_animator", slot.gameObject.AddComponent<Animator>()).Set("_lifeLostAnimName", "LifeLost")
                .Set("_badMoleClickedAnimName", "BadMoleClicked").Set("_goodMoleLeftAnimName", "GoodMoleLeft");
        }

        /// <summary>The moles shown in a slot that holds one; a mole already hit or missed is not held.</summary>
        public Mole[] MolesUp(int slot)
        {
            return Slots[slot].pIsMoleSpawned ? Slots[slot].GetComponentsInChildren<Mole>() : new Mole[0];
        }

        public override string Usage => "click N (0-2) | " + base.Usage;

        public override bool Run(string[] words)
        {
            if (words[0] != "click") { return base.Run(words); }
            int slot = Index(words, Slots.Length);
            if (slot < 0) { return false; }
            foreach (Mole mole in MolesUp(slot)) { Engine.Click(mole.gameObject); }
            return true;
        }

        protected override string GameState()
        {
            return "correct " + CorrectText.text + " incorrect " + IncorrectText.text + " slots "
                + string.Join(" ", Slots.Select((s, i) => i + ":" + string.Join("+", MolesUp(i).Select(m => m.name).DefaultIfEmpty("-"))));
        }
    }

    /// <summary>Three requester slots, three forms, four requests (one with a fixed gender), nine sprites of each kind.</summary>
    public class DeskScene : GameScene
    {
        public readonly RequestingNPC[] Requesters = Enumerable.Range(0, 3).Select(Requester).ToArray();
        public readonly Button[] Forms = "ABC".Select(Form).ToArray();

        public DeskScene() : base(Add<TaskMgmtGameController>("Desk"), "_lives")
        {
            Controller.Set("_spawnStartWaitTime", 1.0f).Set("_spawnMaxWaitTime", 3.0f)
                .Set("_faces", Sprites("face")).Set("_hair", Sprites("hair")).Set("_costumes", Sprites("costume"))
                .Set("_requestingNPCSlots", Requesters).Set("_formButtons", Forms)
                .Set("_requests", new[] {
                    new TaskMgmtGameController.RequestData { _requestQuery = "licence", _formName = "FormA" },
                    new TaskMgmtGameController.RequestData { _requestQuery = "address", _formName = "FormB" },
                    new TaskMgmtGameController.RequestData { _requestQuery = "birth", _formName = "FormC", _useGender = true, _gender = Gender.Female },
                    new TaskMgmtGameController.RequestData { _requestQuery = "permit", _formName = "FormA" } });
        }

        static Sprite[] Sprites(string kind)
        {
            return Enumerable.Range(0, 9).Select(i => new Sprite { name = kind + i }).ToArray();
        }

        static RequestingNPC Requester(int index)
        {
            RequestingNPC npc = Add<RequestingNPC>("Requester" + index);
            return npc.Set("_button", npc.gameObject.AddComponent<Button>()).Set("_patience", 6.0f)
                .Set("_costumeImage", Add<Image>("Costume", npc)).Set("_faceImage", Add<Image>("Face", npc))
                .Set("_hairImage", Add<Image>("Hair", npc)).Set("_requestText", Add<Text>("Request", npc));
        }

        static Button Form(char letter)
        {
            Button form = Add<Button>("BtnForm" + letter);
            Add<Image>("ImgHighlight", form).gameObject.SetActive(false);
            return form;
        }

        public override string Usage => "form N (0-2) | serve N (0-2) | " + base.Usage;

        public override bool Run(string[] words)
        {
            Component[] targets = words[0] == "form" ? Forms : words[0] == "serve" ? Requesters : null;
            if (targets == null) { return base.Run(words); }
            int index = Index(words, targets.Length);
            if (index < 0) { return false; }
            Engine.Click(targets[index].gameObject);
            return true;
        }

        protected override string GameState()
        {
            string forms = string.Join(",", Forms.Where(f => f.transform.Find("ImgHighlight").gameObject.activeSelf).Select(f => f.name));
            return "form " + (((TaskMgmtGameController)Controller).pSelectedForm ?? "-") + " highlight [" + forms + "] slots "
                + string.Join(" ", Requesters.Select((r, i) => i + ":" + (r.pIsOccupied ? r.GetComponentsInChildren<Text>()[0].text + "/"
                    + string.Join("/", r.GetComponentsInChildren<Image>().Select(img => img.sprite.name)) : "-")));
        }
    }

    /// <summary>A player tagged Player with a collider; each command makes a new collectable or obstacle.</summary>
    public class RunnerScene : Scene
    {
        public readonly UILives Lives = Add<UILives>("Lives").Set("_lifeIcons", Objects("Life", 3, true));
        public readonly EndlessRunnerPlayerController Player = Add<EndlessRunnerPlayerController>("Player");

        public RunnerScene()
        {
            Player.Set("_lives", Lives).gameObject.tag = "Player";
            Player.gameObject.AddComponent<Collider>();
        }

        public override string Usage => "collect | hit | collect other | hit other | wait S";

        /// <summary>A trigger contact, as the physics engine delivers it, from the player or, with other, from an untagged object.</summary>
        public override bool Run(string[] words)
        {
            bool isOther = words.Length == 2 && words[1] == "other";
            if (words.Length > 1 && isOther == false) { return base.Run(words); }
            Collider by = isOther ? Add<Collider>("Other") : Player.GetComponent<Collider>();
            switch (words[0])
            {
                case "collect": Engine.Trigger(Add<EndlessCollectable>("Collectable").gameObject, by); return true;
                case "hit": Engine.Trigger(Add<EndlessObstacle>("Obstacle").gameObject, by); return true;
                default: return base.Run(words);
            }
        }

        public override string State()
        {
            return "collected " + Player.pNumCollected + " lives " + Lives.pNumLivesLeft
                + " collectables in scene " + Engine.Objects.Count(o => o.name == "Collectable");
        }
    }

    /// <summary>A route of three nodes and two walkers, so that the second waits behind the first.</summary>
    public class RouteScene : Scene
    {
        public readonly WaypointNode[] Nodes = Enumerable.Range(0, 3).Select(i => Add<WaypointNode>("Node" + i)).ToArray();
        public readonly WaypointController[] Walkers;

        public RouteScene()
        {
            for (int i = 0; i < Nodes.Length; i++) { Nodes[i].transform.position = new Vector3(10 * (i + 1), 0, 0); }
            WaypointRoute route = Add<WaypointRoute>("Route").Set("_waypointNodes", Nodes);
            Walkers = Enumerable.Range(1, 2).Select(i => Add<WaypointController>("Walker" + i).Set("_route", route).Set("_stepTime", 1.0f)).ToArray();
        }

        public override string Usage => "wait S";

        /// <summary>The node a walker stands on, found by its position, or - before the route.</summary>
        public string NodeOf(WaypointController walker)
        {
            WaypointNode node = Nodes.FirstOrDefault(n => n.transform.position.x == walker.transform.position.x);
            return node != null ? node.name : "-";
        }

        public override string State()
        {
            return string.Join(" ", Walkers.Select(w => w.name + " " + NodeOf(w)));
        }
    }
}
