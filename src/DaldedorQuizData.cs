/*
 * Builds multiple-choice quiz rounds and random picks of creatures from the DaldedorData
 * singleton, keeping them from repeating within a session. Each generator first passes its source
 * list through FilterList, which drops anything already in _promptedDaldedor and anything tied to
 * the other half of the day/night cycle. It then narrows the list further and picks with
 * UnityEngine.Random. Chosen prompts and picks are appended to _promptedDaldedor, so later calls
 * skip them until Reset clears it. The evolution and energy quizzes also keep their own short
 * memory in _lastPromptedDaldedorEvo and _lastPromptedTypeEnergy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DaldedorQuizData : Singleton<DaldedorQuizData> {
  /// <summary>
  /// Localization keys handed to QuizData as the prompt text of each quiz kind.
  /// </summary>
  private const string _guessDaldedorPromptLocalizationKey = "quizGuessDaldedorPrompt";
  private const string _guessEvolutionPromptLocalizationKey = "quizGuessEvolutionPrompt";
  private const string _guessEnergyPromptLocalizationKey = "quizEnergyEvolutionPrompt";
  /// <summary>
  /// Creatures already used as prompts or random picks; FilterList excludes any creature whose Id
  /// matches one here, and Reset empties it.
  /// </summary>
  private List<Daldedor> _promptedDaldedor;
  /// <summary>
  /// Evolution stage names (entries of Evolutions) already asked in the evolution quiz; a base
  /// creature stays eligible while any of its first three stages is missing from this list.
  /// </summary>
  private List<string> _promptedDaldedorEvo;
  /// <summary>
  /// Ids of the last two base creatures used by the evolution quiz, oldest first.
  /// </summary>
  private Queue<int> _lastPromptedDaldedorEvo;
  /// <summary>
  /// Type1 of the previous energy quiz prompt; null until the first energy quiz runs.
  /// </summary>
  private string _lastPromptedTypeEnergy;

  /// <summary>
  /// The collections are created here so Reset and FilterList never meet a null list;
  /// _lastPromptedTypeEnergy starts as null.
  /// </summary>
  protected DaldedorQuizData() {
    _promptedDaldedor = new List<Daldedor>();
    _promptedDaldedorEvo = new List<string>();
    _lastPromptedDaldedorEvo = new Queue<int>();
  }

  private void Awake() {
    // Seeds Unity's generator with the millisecond part of the current time, a value from 0 to
    // 999.
    UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
  }

  /// <summary>
  /// _lastPromptedDaldedorEvo and _lastPromptedTypeEnergy survive a reset, so the no-repeat rules
  /// for those quizzes carry over.
  /// </summary>
  public void Reset() {
    _promptedDaldedor.Clear();
    _promptedDaldedorEvo.Clear();
  }

  /// <summary>
  /// Picks `answers` distinct non-legendary creatures and marks one at random as correct; that same
  /// answer object becomes the prompt. Only the correct creature is recorded in _promptedDaldedor,
  /// so the wrong ones can appear again later.
  /// </summary>
  public QuizData GenerateGuessDaldedorQuiz(int answers) {
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetAllDaldedor(false));
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !obj.IsLegendary;});

    QuizData quizData = new QuizData(_guessDaldedorPromptLocalizationKey);
    for (int i = 0; i < answers; i++) {
      // The int overload of Range excludes its upper bound, and removing each pick keeps answers
      // distinct: with 10 candidates and answers = 4, indices are drawn from 0–9, then 0–8, 0–7
      // and 0–6.
      int index = UnityEngine.Random.Range(0, filteredDaldedorList.Count);
      Daldedor filteredDaldedor = filteredDaldedorList[index];
      filteredDaldedorList.Remove(filteredDaldedor);

      QuizAnswerData answerData = new QuizAnswerData(filteredDaldedor.NameLocalizationKey, false);
      answerData.AnswerDaldedor = filteredDaldedor;
      // This quiz shows the 512-resolution texture, while the other quiz kinds load the Stroke
      // texture.
      answerData.AnswerTexture = Resources.Load<Texture2D>(filteredDaldedor.TexturePathForResolution(512));
      answerData.IsCorrect = false;
      quizData.Answers.Add(answerData);
    }

    // With four answers the correct index is 0–3.
    int correctAnswerIndex = UnityEngine.Random.Range(0, quizData.Answers.Count);
    quizData.Answers[correctAnswerIndex].IsCorrect = true;
    quizData.PromptData = quizData.Answers[correctAnswerIndex];
    _promptedDaldedor.Add(quizData.PromptData.AnswerDaldedor);

    return quizData;
  }

  /// <summary>
  /// Chooses a Generation1 base creature with at least three evolution entries, asks for its
  /// earliest stage not yet asked, and mixes that stage in among answerCount - 1 random
  /// distractors.
  /// </summary>
  public QuizData GenerateEvolutionDaldedorQuiz(int answerCount) {
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetDaldedorForGeneration(DaldedorData.DaldedorGeneration.Generation1));
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !obj.IsLegendary;});
    // Three entries are needed because indices 0, 1 and 2 of Evolutions are read below and in
    // GetEvolution.
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return obj.Evolutions.Length >= 3;});
    // Skips the base creatures used in the last two evolution quizzes.
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !_lastPromptedDaldedorEvo.Contains(obj.Id);});
    // Keeps a base creature only while at least one of its first three stages has not been asked
    // yet.
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !_promptedDaldedorEvo.Contains(obj.Evolutions[0]) || !_promptedDaldedorEvo.Contains(obj.Evolutions[1]) || !_promptedDaldedorEvo.Contains(obj.Evolutions[2]);});
    Daldedor baseDaldedor = filteredDaldedorList[UnityEngine.Random.Range(0, filteredDaldedorList.Count)];

    // The queue is trimmed to two: after bases A, B and C it holds B and C.
    _lastPromptedDaldedorEvo.Enqueue(baseDaldedor.Id);
    if (_lastPromptedDaldedorEvo.Count > 2) {
      _lastPromptedDaldedorEvo.Dequeue();
    }
    // Resolves the three stages, looking up stage k in the k-th DaldedorGeneration value.
    Daldedor[] evolution = GetEvolution(baseDaldedor, 0);
    int evolutionLevelOption = -1;
    // Takes the earliest stage not yet asked; if stage 0 is already in _promptedDaldedorEvo, stage
    // 1 is asked.
    if (!_promptedDaldedorEvo.Contains(baseDaldedor.Evolutions[0])) {
      evolutionLevelOption = 0;
    }
    else if (!_promptedDaldedorEvo.Contains(baseDaldedor.Evolutions[1])) {
      evolutionLevelOption = 1;
    }
    else if (!_promptedDaldedorEvo.Contains(baseDaldedor.Evolutions[2])) {
      evolutionLevelOption = 2;
    }
    else {
      // no available things to prompt
      return null;
    }

    QuizData quizData = new QuizData(_guessEvolutionPromptLocalizationKey);
    quizData.PromptData = new QuizAnswerData(evolution[evolutionLevelOption].NameLocalizationKey, true);
    quizData.PromptData.AnswerDaldedorEvolution = evolution;
    quizData.PromptData.AnswerDaldedor = evolution[evolutionLevelOption];
    quizData.PromptData.AnswerTexture = Resources.Load<Texture2D>(evolution[evolutionLevelOption].TexturePathForType(Daldedor.TextureType.Stroke));
    // Recorded before GenerateDaldedorAnswers runs so its FilterList excludes the correct creature
    // from the distractors; this order matters.
    _promptedDaldedor.Add(evolution[evolutionLevelOption]);

    // Distractors always come from Generation1; the prompt object itself becomes the correct
    // answer.
    quizData.Answers = GenerateDaldedorAnswers(answerCount - 1, DaldedorData.DaldedorGeneration.Generation1);
    // Range(0, Count + 1) allows every position including the end: with three distractors the
    // correct answer lands at 0–3.
    quizData.Answers.Insert(UnityEngine.Random.Range(0, quizData.Answers.Count + 1), quizData.PromptData);
    _promptedDaldedorEvo.Add(baseDaldedor.Evolutions[evolutionLevelOption]);
    // The correct creature was added above only so the distractors would exclude it. Removing it
    // here keeps it available to the other quiz kinds, while _promptedDaldedorEvo stops the same
    // stage from being asked again.
    _promptedDaldedor.Remove(evolution[evolutionLevelOption]);

    return quizData;
  }

  /// <summary>
  /// Shows a Grass, Water or Fire creature and asks for the one effective against its type. There
  /// are three answers: the correct creature, plus one creature effective against each of the two
  /// other types.
  /// </summary>
  public QuizData GenerateEnergyDaldedorQuiz() {
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetAllDaldedor());
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !obj.IsSpecial && !obj.IsLegendary && (obj.Type1.Equals("Grass") || obj.Type1.Equals("Water") || obj.Type1.Equals("Fire"));});
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return obj.Effective.Length > 0;});
    if (filteredDaldedorList.Count == 0) {
      // Thrown only when no candidate survives the filters.
      throw new UnityException("Unable to select more random Daldedor than exist");
    }

    // Avoids repeating the previous energy prompt's type; the first call draws from the whole
    // list.
    List<Daldedor> typedDaldedorList = _lastPromptedTypeEnergy != null ? filteredDaldedorList.FindAll(obj => {return !obj.Type1.Equals(_lastPromptedTypeEnergy);}) : filteredDaldedorList;
    Daldedor baseDaldedor = typedDaldedorList[UnityEngine.Random.Range(0, typedDaldedorList.Count)];
    _promptedDaldedor.Add(baseDaldedor);

    // Taken out of the local candidates so it cannot also appear as an answer.
    filteredDaldedorList.Remove(baseDaldedor);
    // Recorded now, so the next call picks a different type.
    _lastPromptedTypeEnergy = baseDaldedor.Type1;

    // Candidates for the correct answer: remaining creatures whose Effective equals the prompt's
    // type.
    List<Daldedor> strongAgainstList = filteredDaldedorList.FindAll(obj => {return obj.Effective.Equals(baseDaldedor.Type1);});
    Daldedor strongAgainstDaldedor = strongAgainstList[UnityEngine.Random.Range(0, strongAgainstList.Count)];

    QuizData quizData = new QuizData(_guessEnergyPromptLocalizationKey);
    quizData.PromptData = new QuizAnswerData(baseDaldedor.NameLocalizationKey, true);
    quizData.PromptData.AnswerDaldedor = baseDaldedor;
    quizData.PromptData.AnswerTexture = Resources.Load<Texture2D>(baseDaldedor.TexturePathForType(Daldedor.TextureType.Stroke));

    List<string> types = new List<string> { "Grass", "Fire", "Water" };
    // For a Fire prompt this leaves Grass and Water, giving two wrong answers.
    types.Remove(baseDaldedor.Type1);

    for (int i = 0; i < types.Count; i++) {
      // The lambda captures i, but FindAll runs at once, so it reads the current type.
      List<Daldedor> typeList = filteredDaldedorList.FindAll(obj => {return obj.Effective.Equals(types[i]);});
      int randomIndex = UnityEngine.Random.Range(0, typeList.Count);
      Daldedor answerDaldedor = typeList[randomIndex];
      QuizAnswerData answerData = new QuizAnswerData(answerDaldedor.NameLocalizationKey, false);
      answerData.AnswerDaldedor = answerDaldedor;
      answerData.AnswerTexture = Resources.Load<Texture2D>(answerDaldedor.TexturePathForType(Daldedor.TextureType.Stroke));
      answerData.IsCorrect = false;
      quizData.Answers.Add(answerData);
    }

    QuizAnswerData correctAnswer = new QuizAnswerData(strongAgainstDaldedor.NameLocalizationKey, false);
    correctAnswer.AnswerDaldedor = strongAgainstDaldedor;
    correctAnswer.AnswerTexture = Resources.Load<Texture2D>(strongAgainstDaldedor.TexturePathForType(Daldedor.TextureType.Stroke));
    correctAnswer.IsCorrect = true;
    // The correct answer goes into one of positions 0–2 among the two wrong answers.
    quizData.Answers.Insert(UnityEngine.Random.Range(0, quizData.Answers.Count + 1), correctAnswer);

    return quizData;
  }

  /// <summary>
  /// Draws `answers` distinct non-legendary creatures of one generation as wrong answers with
  /// Stroke textures. It does not record them in _promptedDaldedor, and throws when fewer
  /// candidates exist than requested.
  /// </summary>
  public List<QuizAnswerData> GenerateDaldedorAnswers(int answers, DaldedorData.DaldedorGeneration generation) {
    List<QuizAnswerData> answersList = new List<QuizAnswerData>(answers);
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetDaldedorForGeneration(generation));
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !obj.IsLegendary;});
    if (filteredDaldedorList.Count < answers) {
      throw new UnityException("Unable to generate more answers than Daldedor exist in selected generation");
    }

    for (int i = 0; i < answers; i++) {
      int index = UnityEngine.Random.Range(0, filteredDaldedorList.Count);
      Daldedor filteredDaldedor = filteredDaldedorList[index];
      filteredDaldedorList.Remove(filteredDaldedor);

      QuizAnswerData answerData = new QuizAnswerData(filteredDaldedor.NameLocalizationKey, false);
      answerData.AnswerDaldedor = filteredDaldedor;
      answerData.AnswerTexture = Resources.Load<Texture2D>(filteredDaldedor.TexturePathForType(Daldedor.TextureType.Stroke));
      answerData.IsCorrect = false;
      answersList.Add(answerData);
    }

    return answersList;
  }

  /// <summary>
  /// Returns `daldedor` distinct non-legendary creatures of one generation and records each one.
  /// The check covers only an empty list, not a count below the request.
  /// </summary>
  public List<Daldedor> GetRandomDaldedor(int daldedor, DaldedorData.DaldedorGeneration generation) {
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetDaldedorForGeneration(generation));
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return !obj.IsLegendary;});
    if (filteredDaldedorList.Count == 0) {
      throw new UnityException("Unable to select more random Daldedor than exist in selected generation");
    }

    List<Daldedor> randomDaldedorList = new List<Daldedor>();
    for (int i = 0; i < daldedor; i++) {
      int index = UnityEngine.Random.Range(0, filteredDaldedorList.Count);
      randomDaldedorList.Add(filteredDaldedorList[index]);
      // Recorded at once so later calls exclude it as well.
      _promptedDaldedor.Add(filteredDaldedorList[index]);
      filteredDaldedorList.Remove(filteredDaldedorList[index]);
    }

    return randomDaldedorList;
  }

  /// <summary>
  /// Returns a list of random daldedor from the provided DaldedorData.DaldedorEnvironment, excluding legendary daldedor unless they are enabled.
  /// </summary>
  /// <param name="daldedor">How many Daldedor you want from that Environment.</param>
  /// <param name="type">Which type of random daldedor you want. (EX/DaldedorData.DaldedorEnvironment.Grassland)</param>
  public List<Daldedor> GetRandomDaldedor(int daldedor, DaldedorData.DaldedorEnvironment type) {
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetAllDaldedor(false));
    if (filteredDaldedorList.Count == 0) {
      throw new UnityException("Unable to select more random Daldedor than exist in selected generation");
    }

    // Matches the environment by enum name, so Grassland keeps creatures whose Environment is
    // "Grassland".
    filteredDaldedorList = filteredDaldedorList.FindAll(obj => {return obj.Environment.Equals(type.ToString());});
    // Legendary creatures stay in the pool only when PinAwardStateManager enables them.
    if (!Singleton<PinAwardStateManager>.Instance.LegendaryEnabled) {
      filteredDaldedorList = filteredDaldedorList.FindAll(obj => { return !obj.IsLegendary; });
    }

    // Only logs "STOP" when the pool is empty; drawing continues as before.
    if(filteredDaldedorList.Count == 0){Debug.Log("STOP");}
    List<Daldedor> randomDaldedorList = new List<Daldedor>();
    for (int i = 0; i < daldedor; i++) {
      int index = UnityEngine.Random.Range(0, filteredDaldedorList.Count);
      randomDaldedorList.Add(filteredDaldedorList[index]);
      _promptedDaldedor.Add(filteredDaldedorList[index]);
      filteredDaldedorList.Remove(filteredDaldedorList[index]);
      if (filteredDaldedorList.Count == 0) { Debug.Log("STOP"); }
    }

    return randomDaldedorList;
  }

  /// <summary>
  /// Single pick from one generation; unlike the list overloads, legendary creatures are not
  /// filtered out.
  /// </summary>
  public Daldedor GetRandomDaldedor(DaldedorData.DaldedorGeneration generation) {
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetDaldedorForGeneration(generation));
    if (filteredDaldedorList.Count == 0) {
      throw new UnityException("Unable to select more random Daldedor than exist in selected generation");
    }

    int index = UnityEngine.Random.Range(0, filteredDaldedorList.Count);
    Daldedor isntanceOfDaldedor = filteredDaldedorList[index];
    _promptedDaldedor.Add(filteredDaldedorList[index]);
    return isntanceOfDaldedor;
  }

  /// <summary>
  /// Grabs a random daldedor of the environment type, and adds it to the list of prompted daldedor, then returns the daldedor.
  /// </summary>
  public Daldedor GetRandomDaldedor(DaldedorData.DaldedorEnvironment type) {
    // The emptiness check runs before the environment and legendary filters narrow the list.
    List<Daldedor> filteredDaldedorList = FilterList(Singleton<DaldedorData>.Instance.GetAllDaldedor());
    if (filteredDaldedorList.Count == 0) {
      throw new UnityException("Unable to select more random Daldedor than exist in selected generation");
    }

    filteredDaldedorList = filteredDaldedorList.FindAll(obj => { return obj.Environment.Equals(type.ToString()); });
    if (!Singleton<PinAwardStateManager>.Instance.LegendaryEnabled) {
      filteredDaldedorList = filteredDaldedorList.FindAll(obj => { return !obj.IsLegendary; });
    }
    int index = UnityEngine.Random.Range(0, filteredDaldedorList.Count);
    Daldedor isntanceOfDaldedor = filteredDaldedorList[index];
    _promptedDaldedor.Add(filteredDaldedorList[index]);
    return isntanceOfDaldedor;
  }

  /// <summary>
  /// Pairs stage n with the n-th DaldedorGeneration value in enum order, so startEvolution + 2 must
  /// be a valid index into both that enum and Evolutions.
  /// </summary>
  private Daldedor[] GetEvolution(Daldedor baseDaldedor, int startEvolution) {
    DaldedorData.DaldedorGeneration[] generation = (DaldedorData.DaldedorGeneration[])Enum.GetValues(typeof(DaldedorData.DaldedorGeneration));
    DaldedorData.DaldedorGeneration generation0 = generation[startEvolution];
    DaldedorData.DaldedorGeneration generation1 = generation[startEvolution + 1];
    DaldedorData.DaldedorGeneration generation2 = generation[startEvolution + 2];
    // Trim strips surrounding whitespace before the exact name comparison.
    Daldedor evolution0 = GetDaldedorByName(baseDaldedor.Evolutions[startEvolution].Trim(), generation0);
    Daldedor evolution1 = GetDaldedorByName(baseDaldedor.Evolutions[startEvolution + 1].Trim(), generation1);
    Daldedor evolution2 = GetDaldedorByName(baseDaldedor.Evolutions[startEvolution + 2].Trim(), generation2);
    return new Daldedor[3] { evolution0, evolution1, evolution2 };
  }

  private Daldedor GetDaldedorByName(string name, DaldedorData.DaldedorGeneration generation) {
    List<Daldedor> daldedorList = Singleton<DaldedorData>.Instance.GetDaldedorForGeneration(generation);
    // Case-sensitive exact match; List.Find returns null when no creature in that generation has
    // the name.
    return daldedorList.Find(obj => { return obj.Name.Equals(name); });
  }

  /// <summary>
  /// Drops any creature whose Id matches an already-prompted one. Creatures of the opposite time
  /// are then dropped, and every mode other than Day counts as night.
  /// </summary>
  private List<Daldedor> FilterList(List<Daldedor> list) {
    // Compares by Id rather than reference, so a separate instance with a prompted Id is also
    // excluded.
    List<Daldedor> filteredList = new List<Daldedor>();
    foreach (Daldedor obj in list) {
      bool alreadyPrompted = false;
      foreach (Daldedor daldedor in _promptedDaldedor) {
        if (obj.Id == daldedor.Id) {
          alreadyPrompted = true;
          break;
        }
      }
      if (!alreadyPrompted) {
        filteredList.Add(obj);
      }
    }

    // The mode is read on every call, so the same list filters differently after the mode changes.
    DayNightManager.DayNightMode currentMode = Singleton<DayNightManager>.Instance.GetMode();

    // Each branch removes only the opposite value: in Day mode, creatures not marked Night are
    // kept.
    if (currentMode == DayNightManager.DayNightMode.Day) {
      filteredList.RemoveAll((p) => { return p.DayOrNight == Daldedor.DayOrNightEnum.Night; });
    }
    else {
      filteredList.RemoveAll((p) => { return p.DayOrNight == Daldedor.DayOrNightEnum.Day; });
    }

    return filteredList;
  }
}
