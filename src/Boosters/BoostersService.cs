/*
 * Creates one Booster per repository entry at startup, restoring each from the saved entry of the
 * same type, injecting its dependencies and listening for amount changes. Any amount change,
 * whether it comes from a booster itself or from ChangeAmountBoosterSignal, writes every booster's
 * save back through GlobalSavesService. Score changes become deltas against the last seen score
 * and are handed to each booster as progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Score;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using Peltalix.Tools;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters
{
    public class BoostersService : IInitializable
    {
        [Inject] private ScoreService _scoreService;
        [Inject] private BoostersRepository _boostersRepository;
        [Inject] private GlobalSavesService _globalSavesService;
        [Inject] private DIContainer _diContainer;
        [Inject] private ChangeAmountBoosterSignal _changeAmountBoosterSignal;
        
        private readonly List<Booster> _boosters = new List<Booster>();
        private int _amountScore;

        public void Initialize()
        {
            var boostersSaveData = _globalSavesService.GetSaves().BoosterSaves;
            foreach (var data in _boostersRepository)
            {
                // When there is no save list or no entry of this type, save is null and the
                // booster initializes from its data defaults.
                var save = boostersSaveData?.FirstOrDefault(s => s.Type == data.Type);
                // The linked type must derive from Booster and have a public parameterless
                // constructor; otherwise `as` yields null and the entry is skipped.
                var newBooster = Activator.CreateInstance(data.Type.GetLinkedType()) as Booster;
                if (newBooster == null)
                {
                    Debug.LogError($"Booster {data.Type} not found");
                    continue;
                }
                _diContainer.InjectDependencies(newBooster);
                newBooster.Initialize(data, save);
                newBooster.OnChangeAmount += OnChangeAmountBooster;
                _boosters.Add(newBooster);
            }

            // Stores the current score as the baseline, so the first OnChangeScore passes on only
            // the difference and not the whole score.
            _amountScore = _scoreService.Score;
            
            _changeAmountBoosterSignal.Subscribe(OnChangeAmountBooster);
            _scoreService.OnChangeScore += OnChangeScore;
        }

        private void OnChangeScore(float currentScore)
        {
            // For example, a baseline of 120 and a new score of 150 gives each booster 30 points.
            // The new baseline is then stored truncated to an int.
            var changedScore = currentScore - _amountScore;
            foreach (var booster in _boosters)
            {
                booster.AddScore(changedScore);
            }

            _amountScore = (int)currentScore;
        }

        private void OnChangeAmountBooster(BoosterType type, int amount)
        {
            // GetBooster returns null for a type that has no created booster, and that throws
            // here.
            GetBooster(type).Amount += amount;
            SaveBoosters();
        }

        private void OnChangeAmountBooster(int amount)
        {
            SaveBoosters();
        }

        public Booster GetBooster(BoosterType boosterType) => 
            _boosters.FirstOrDefault(b => b.Data.Type == boosterType);

        private void SaveBoosters()
        {
            // Passes the Save object of every created booster, in repository order.
            _globalSavesService.SaveBoosters(_boosters.Select(b => b.Save).ToArray());
        }
    }
}
