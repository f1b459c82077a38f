/*
 * Drives one board cell: it holds the cell's BlockData, turns that data into a display state,
 * animates scale, colour and links, and turns presses on the cell into fills, merges, rainbow
 * conversions or slides. SetData passes the stored data to CheckDataForState, which picks EMPTY,
 * PREPARING or PASSIVE. SetState records the old state and restarts UpdateUICoroutine, which
 * compares old and new state to choose a transition. The neighbour list is supplied from outside
 * through UpdateNeighbours, AddNeighbour and RemoveNeighbour, and CheckNeighbours raises the cell
 * to ACTIVE when a matching neighbour exists. Input handlers record state on press, may start or
 * continue a slide on move, and act on release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Many animation coroutines here are started and stopped by string name, so a second start of the
/// same name first stops every running copy of that name on this behaviour, and only one copy of
/// each runs at a time.
/// </summary>
public class BlockElementController : MonoBehaviour
{
    /// <summary>
    /// Seconds between press and release (from Time.time) under which a release may still count as
    /// a click.
    /// </summary>
    protected const float CLICK_THRESHOLD                   = 0.6f;
    /// <summary>
    /// World units; a release farther than this from the press position is not treated as a click.
    /// </summary>
    protected const float MAXIMUM_INPUT_DISTANCE_FOR_CLICK  = 0.5f;
    /// <summary>
    /// World units the pointer must travel from the press position before OnInputMove starts a
    /// slide.
    /// </summary>
    protected const float MINIMUM_INPUT_DISTANCE_FOR_SLIDE  = 0.4f;
    /// <summary>
    /// Seconds the press must have lasted before a move can start a slide, so a quick tap with a
    /// little jitter stays a click.
    /// </summary>
    protected const float SLIDE_INPUT_DELAY                 = 0.06f;

    //ANIMATION DATA
    protected   Vector3 newAnimatePos;
    /// <summary>
    /// Target position and scale handed from the public animate methods to their coroutines, which
    /// read them when they start.
    /// </summary>
    protected   Vector3 newAnimateScale;

    /// <summary>
    /// Targets copied from newAnimate* when AnimateInPipelineCoroutine starts, and used again for
    /// its final snap.
    /// </summary>
    protected   Vector3 finalAnimatePos;
    protected   Vector3 finalAnimateScale;
    /// <summary>
    /// Rest scale that the release, fill and erase animations return to; set by SetInitialScale and
    /// by the grab animation.
    /// </summary>
    protected   Vector3 initialBlockAnimatedScale;

    /// <summary>
    /// Shared by MoveToPositionAfterSlideCoroutine and AnimateInPipelineCoroutine, which both read
    /// it on every frame, so a new call to either method changes the speed of whichever of them is
    /// still running.
    /// </summary>
    protected   float animateDuration;

    public AudioSource OnFillAudio;
    public AudioSource OnEraseAudio;
    public AudioSource OnLevelUpAudio;

    /// <summary>
    /// Current contents of this cell; replaced through SetData, though EraseElement and
    /// IncreaseInLevel also change it directly.
    /// </summary>
    [SerializeField] protected BlockData data;
    /// <summary>
    /// Snapshot of data taken by EraseElement before the level is zeroed; the EMPTY branch of
    /// UpdateUICoroutine fades through its colour.
    /// </summary>
    protected        BlockData previousData              = new BlockData ();

    /// <summary>
    /// Stops EraseElementAndNeighbours from running twice for one erase; CheckDataForState clears
    /// it when the cell gets non-empty data outside the pipeline.
    /// </summary>
    protected        bool        isRemoving              = false;

    public           BlockElementState       state;
    /// <summary>
    /// State before the last SetState; UpdateUICoroutine compares it with state to pick a
    /// transition.
    /// </summary>
    public           BlockElementState       previousState;
    public           BlockElementButtonState buttonState;

    public           TextMesh       levelText;
    public           SpriteRenderer backgroundSprite;

    public BlockLinkController topLink;
    public BlockLinkController leftLink;
    public BlockLinkController rightLink;
    public BlockLinkController bottomLink;

    protected   Sprite   backgroundGraphics;

    /// <summary>
    /// True while a state transition runs; OnInputDown ignores presses and OnInputUp ignores clicks
    /// while it is set.
    /// </summary>
    protected   bool     isTransitioning;
    /// <summary>
    /// Length in seconds of the next Transition run; the transition* fields below are its targets,
    /// and Transition reads them live on each frame.
    /// </summary>
    protected   float    transitionDuration;
    protected   Color    transitionBackColor;
    protected   Color    transitionTextColor;
    protected   Vector3  transitionLevelTextPos;

    /// <summary>
    /// World position recorded on press; both move and release measure the swipe from here, not
    /// from the last move.
    /// </summary>
    protected   Vector2  previousInputPos                       = Vector2.zero;

    /// <summary>
    /// Non-null only while a slide started by this cell is in progress; it is created in
    /// OnInputMove and cleared on release.
    /// </summary>
    protected   SlideData slideData;

    protected   bool     isDragging;
    protected   float    inputDownTime;
    protected   IUserInputData inputDownData;

    /// <summary>
    /// When isSliding is set, SetLinksBasedOnPosition takes level and position from
    /// slidingBlockData instead of data.
    /// </summary>
    public      BlockData  slidingBlockData;
    public      bool       isSliding;

    /// <summary>
    /// Set on every press and cleared once a slide is continuing; OnInputUp accepts a click if it
    /// is set or the press was shorter than CLICK_THRESHOLD.
    /// </summary>
    protected   bool     canTriggerClick;

    /// <summary>
    /// Neighbour data given by the board; only level, type and position are read from it here.
    /// </summary>
    protected   List<BlockData> neighbours                       = new List<BlockData> ();

    /// <summary>
    /// Static, so one counter is shared by every cell: each erase raises it and the game-over erase
    /// sound uses it to raise the pitch; Start and FillBlockFromPipeline reset it to 0.
    /// </summary>
    protected   static int  eraseAudioCombo                      = 0;

    public void SetInitialScale(Vector3 value) {
        initialBlockAnimatedScale = value;
    }

    /// <summary>
    /// Stopping first makes sure only one colour cycle runs on this cell.
    /// </summary>
    public void AnimateRainbowColor() {
        StopCoroutine ("AnimateRainbowColorCoroutine");
        StartCoroutine ("AnimateRainbowColorCoroutine");
    }

    public void StopAnimateRainbowColor() {
        StopCoroutine ("AnimateRainbowColorCoroutine");
    }

    /// <summary>
    /// Fades the background from its current colour to the colour of a random level in 0..99 (the
    /// int Random.Range excludes 100), then starts a fresh copy of itself, so the colours keep
    /// cycling until StopAnimateRainbowColor stops the coroutine by name.
    /// </summary>
    protected IEnumerator AnimateRainbowColorCoroutine() {
        float insideColorChangeInterval  = EffectsModel.BLOCK_RAINBOW_COLOR_ANIMATION_DURATION;

        Color startingColor     = backgroundSprite.color;
        Color finalColor        = startingColor;

        int randomColorLevel    = UnityEngine.Random.Range (0, 100);
        finalColor              = ColorsModel.GetColorByLevel (randomColorLevel);

        float elapsedTime       = 0f;

        // Progress is elapsed seconds divided by the duration, so the lerp runs linearly from 0 to
        // just under 1; the next line snaps to the exact target.
        while (elapsedTime < insideColorChangeInterval) {
            backgroundSprite.color  = Color.Lerp (startingColor, finalColor, elapsedTime / insideColorChangeInterval);
            elapsedTime             += Time.deltaTime;
            yield return new WaitForEndOfFrame ();
        }
        backgroundSprite.color  = finalColor;

        StartCoroutine ("AnimateRainbowColorCoroutine");
        yield return null;
    }

    /// <summary>
    /// Starts an eased move to position over duration seconds; the coroutine sets the game state
    /// back to PLAYING when it ends.
    /// </summary>
    public void MoveToPositionAfterSlide(Vector2 position, float duration) {
        newAnimatePos   = position;
        animateDuration = duration;
        StopCoroutine ("MoveToPositionAfterSlideCoroutine");
        StartCoroutine ("MoveToPositionAfterSlideCoroutine");
    }

    protected IEnumerator MoveToPositionAfterSlideCoroutine() {
        Vector3 startingPos = transform.localPosition;

        Vector2 finalPos            = newAnimatePos;

        float   elapsedTime         = 0f;

        // elapsedTime is a normalized 0..1 progress here, because each frame adds deltaTime
        // divided by the duration in seconds; SmoothStep eases the start and end.
        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localPosition = Vector3.Lerp (startingPos, finalPos, effectDuration);
            elapsedTime             += Time.deltaTime / animateDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localPosition = finalPos;

        // OnInputDown ignores presses unless the state is PLAYING, so input stays blocked until
        // this slide settling move is done.
        GameStateManager.ChangeState (GameState.PLAYING);
    }

    /// <summary>
    /// The time parameter is not read; the duration comes from distance at 19 units per second,
    /// rounded to milliseconds. Example: a distance of 3.8 gives 0.2 s. A distance under about
    /// 0.0095 rounds to 0, so no coroutine starts and the block stays where it is.
    /// </summary>
    public void AnimateInPipeline(Vector3 position, Vector3 scale, float time) {
        newAnimatePos       = position;
        newAnimateScale     = scale;

        float   distance    = Vector3.Distance (newAnimatePos, transform.localPosition);
        animateDuration     = distance / 19f;
        animateDuration     = Mathf.Round (animateDuration * 1000f) / 1000f;

        if (animateDuration > 0) {
            StopCoroutine ("AnimateInPipelineCoroutine");
            StartCoroutine ("AnimateInPipelineCoroutine");
        }
    }

    /// <summary>
    /// Moves and scales together toward the stored targets; the double SmoothStep makes the ease
    /// stronger than a single one at both ends.
    /// </summary>
    protected IEnumerator AnimateInPipelineCoroutine() {
        Vector3 startingPos     = transform.localPosition;
        Vector3 startingScale   = transform.localScale;

        finalAnimatePos         = newAnimatePos;
        finalAnimateScale       = newAnimateScale;

        float   elapsedTime     = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, Mathf.SmoothStep (0f, 1f, elapsedTime));
            transform.localPosition = Vector3.Lerp (startingPos, finalAnimatePos, effectDuration);
            transform.localScale    = Vector3.Lerp (startingScale, finalAnimateScale, effectDuration);
            elapsedTime             += Time.deltaTime / animateDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localPosition     = finalAnimatePos;
        transform.localScale        = finalAnimateScale;
    }

    public void AnimateInPipeLineAtGrab() {
        StopCoroutine ("AnimateInPipeLineAtGrabCoroutine");
        StartCoroutine ("AnimateInPipeLineAtGrabCoroutine");
    }

    /// <summary>
    /// Stores the scale before shrinking as initialBlockAnimatedScale, so later release, fill and
    /// erase animations return to the full size and not to the 0.25 grab size. The shrink is linear
    /// over a duration in seconds.
    /// </summary>
    public IEnumerator AnimateInPipeLineAtGrabCoroutine() {
        float    fillingAnimationDuration   = EffectsModel.BLOCK_GRAB_PIPELINE_ANIMATION_DURATION;

        Vector3 startingScale               = transform.localScale;
        Vector3 finalScale                  = new Vector3 (0.25f, 0.25f, 0.25f);

        initialBlockAnimatedScale           = startingScale;

        float   elapsedTime                 = 0f;

        while (elapsedTime < fillingAnimationDuration) {
            transform.localScale        = Vector3.Lerp (startingScale, finalScale, elapsedTime / fillingAnimationDuration);
            elapsedTime                 += Time.deltaTime;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale            = finalScale;
    }

    protected void AnimateAtInputDown() {
        StopCoroutine ("AnimateAtInputDownCoroutine");
        StartCoroutine ("AnimateAtInputDownCoroutine");
    }

    /// <summary>
    /// Shrinks x and y to 90% of the scale at the moment of the press, with z unchanged, as
    /// feedback that the cell can act on release.
    /// </summary>
    public IEnumerator AnimateAtInputDownCoroutine() {
        float inputDownAnimationDuration = EffectsModel.BLOCK_DOWN_ANIMATION_DURATION;

        Vector3 startingScale   = transform.localScale;
        Vector3 finalScale      = startingScale;

        finalScale.x *= 0.9f;
        finalScale.y *= 0.9f;

        float   elapsedTime     = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / inputDownAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale    = finalScale;
    }

    /// <summary>
    /// Vector2.Distance drops z, so only x and y of the scales are compared; if the cell already
    /// sits at its rest scale, nothing is started.
    /// </summary>
    protected void AnimateAtInputUp() {
        float scaleChange = Vector2.Distance (transform.localScale, initialBlockAnimatedScale);
        if (scaleChange > 0f) {
            StopCoroutine ("AnimateAtInputUpCoroutine");
            // The press coroutine is stopped too, so a release during the shrink does not leave it
            // fighting the restore.
            StopCoroutine ("AnimateAtInputDownCoroutine");
            StartCoroutine ("AnimateAtInputUpCoroutine");
        }
    }

    /// <summary>
    /// Eases back from whatever scale the press left to initialBlockAnimatedScale.
    /// </summary>
    public IEnumerator AnimateAtInputUpCoroutine() {
        float    inputUpAnimationDuration  = EffectsModel.BLOCK_UP_ANIMATION_DURATION;

        Vector3 startingScale   = transform.localScale;
        Vector3 finalScale      = initialBlockAnimatedScale;

        float   elapsedTime     = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / inputUpAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale    = finalScale;
    }

    protected void AnimateAtFillBlock() {
        StopCoroutine ("AnimateAtFillBlockCoroutine");
        StopCoroutine ("AnimateAtFillBlockCoroutine");
        StartCoroutine ("AnimateAtFillBlockCoroutine");
    }

    /// <summary>
    /// Plays the fill sound, then grows to 110% of the rest scale and eases back to 100%; z keeps
    /// the starting scale's value in both phases.
    /// </summary>
    public IEnumerator AnimateAtFillBlockCoroutine() {
        float    fillingAnimationDuration   = EffectsModel.BLOCK_FILL_UP_ANIMATION_DURATION;

        PlayOnFillSoundEffect ();

        Vector3 startingScale           = transform.localScale;
        Vector3 finalScale              = new Vector3 (initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);

        float   elapsedTime             = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / fillingAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale        = finalScale;

        fillingAnimationDuration    = EffectsModel.BLOCK_FILL_UP_ANIMATION_DURATION;
        startingScale               = transform.localScale;
        finalScale                  = new Vector3 (initialBlockAnimatedScale.x * 1f, initialBlockAnimatedScale.y * 1f, startingScale.z);

        elapsedTime                 = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / fillingAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale        = finalScale;
    }

    protected void AnimateAtErase() {
        StopCoroutine ("AnimateAtEraseCoroutine");
        StopCoroutine ("AnimateAtEraseCoroutine");
        StartCoroutine ("AnimateAtEraseCoroutine");
    }

    /// <summary>
    /// Waits 0.08 s and then 0.1 s, counts the erase through PlayOnEraseEffect, then dips to 90% of
    /// the rest scale and eases back to 100%.
    /// </summary>
    public IEnumerator AnimateAtEraseCoroutine() {
        float    delayAnimationDuration   = 0.08f;

        yield return new WaitForSeconds (delayAnimationDuration);

        float    delayEraseSoundDuration = 0.1f;

        yield return new WaitForSeconds (delayEraseSoundDuration);

        PlayOnEraseEffect ();

        float    eraseAnimationDuration   = EffectsModel.BLOCK_ERASE_ANIMATION_DURATION;

        Vector3 startingScale               = transform.localScale;
        Vector3 finalScale                  = new Vector3 (initialBlockAnimatedScale.x * 0.9f, initialBlockAnimatedScale.y * 0.9f, startingScale.z);

        float   elapsedTime                 = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / eraseAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale        = finalScale;

        eraseAnimationDuration      = EffectsModel.BLOCK_ERASE_ANIMATION_DURATION;
        startingScale               = transform.localScale;
        finalScale                  = new Vector3 (initialBlockAnimatedScale.x * 1f, initialBlockAnimatedScale.y * 1f, startingScale.z);

        elapsedTime                 = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / eraseAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale        = finalScale;
    }

    protected void AnimateAtEraseGameOver() {
        StopCoroutine ("AnimateAtEraseGameOverCoroutine");
        StopCoroutine ("AnimateAtEraseGameOverCoroutine");
        StartCoroutine ("AnimateAtEraseGameOverCoroutine");
    }

    /// <summary>
    /// Faster pop used at game over: 0.1 s up to 110% of the rest scale, then 0.05 s back to 100%.
    /// </summary>
    public IEnumerator AnimateAtEraseGameOverCoroutine() {
        float    fillingAnimationDuration   = 0.1f;

        Vector3 startingScale               = transform.localScale;
        Vector3 finalScale                  = new Vector3 (initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);

        float   elapsedTime                 = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / fillingAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale        = finalScale;

        fillingAnimationDuration    = 0.05f;
        startingScale               = transform.localScale;
        finalScale                  = new Vector3 (initialBlockAnimatedScale.x * 1f, initialBlockAnimatedScale.y * 1f, startingScale.z);

        elapsedTime                 = 0f;

        while (elapsedTime <= 1.0f) {
            float effectDuration    = Mathf.SmoothStep (0f, 1f, elapsedTime);
            transform.localScale    = Vector3.Lerp (startingScale, finalScale, effectDuration);
            elapsedTime             += Time.deltaTime / fillingAnimationDuration;
            yield return new WaitForEndOfFrame ();
        }
        transform.localScale        = finalScale;
    }

    /// <summary>
    /// Stops before playing so a repeat restarts the clip; when sound is disabled it is only
    /// stopped.
    /// </summary>
    public void PlayOnLevelUpSoundEffect() {
        OnLevelUpAudio.Stop ();

        if (SoundModel.soundEnabled) {
            OnLevelUpAudio.Play ();
        }
    }

    public void PlayOnFillSoundEffect() {
        OnFillAudio.Stop ();

        if (SoundModel.soundEnabled) {
            OnFillAudio.Play ();
        }
    }

    /// <summary>
    /// Only advances the shared erase counter; no clip is played here.
    /// </summary>
    public void PlayOnEraseEffect() {
        eraseAudioCombo++;
    }

    /// <summary>
    /// Pitch is 1 + 0.05 per earlier erase, read before the counter goes up. Example: with the
    /// counter at 0 the pitch is 1.0, and the fifth call in a row (counter 4) plays at 1.2.
    /// </summary>
    public void PlayOnEraseGameOverSoundEffect() {
        OnEraseAudio.pitch = 1f + (eraseAudioCombo * 0.05f);

        eraseAudioCombo++;

        OnEraseAudio.Stop ();

        if (SoundModel.soundEnabled) {
            OnEraseAudio.Play ();
        }
    }

    /// <summary>
    /// Every cell's Start resets the shared counter, so it restarts from 0 whenever cells are
    /// created.
    /// </summary>
    protected void Start() {
        eraseAudioCombo = 0;
    }

    /// <summary>
    /// STANDARD hands off to FillBlockFromPipeline with initialLoad set; OBSTACLE takes the
    /// pipeline block, forces its type to OBSTACLE and keeps this cell's position. Any other type
    /// only yields once.
    /// </summary>
    public IEnumerator FillInitialBlock(BlockType type) {
        switch (type) {
            case BlockType.STANDARD:
                StartCoroutine (FillBlockFromPipeline (true));
                break;
            case BlockType.OBSTACLE:
                AnimateAtFillBlock ();
                BlockData elementData = PipeLineController.GrabCurrentBlockData ();
                elementData.type     = BlockType.OBSTACLE;
                elementData.position = GetData ().position;
                SetData (elementData);
                ActionManager.OnBlockFill ();
                yield return new WaitForSeconds (0.1f);
                // The board check runs 0.1 s after the data change, with both flags true.
                GameBoardController.GetInstance ().CheckBoard (true, true);
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Resets the erase combo, plays the fill animation, takes the current pipeline block and moves
    /// it into this cell by overwriting its position with this cell's position, then checks the
    /// board 0.1 s later.
    /// </summary>
    public IEnumerator FillBlockFromPipeline(Boolean initialLoad=false) {
        eraseAudioCombo = 0;

        AnimateAtFillBlock ();
        BlockData elementData   = PipeLineController.GrabCurrentBlockData ();
        elementData.position    = GetData ().position;
        SetData (elementData);
        ActionManager.OnBlockFill ();
        yield return new WaitForSeconds (0.1f);
        GameBoardController.GetInstance ().CheckBoard (true, initialLoad);
        yield return null;
    }

    /// <summary>
    /// Restores saved data as given, with no pipeline grab, and checks the board with the flags
    /// false and true.
    /// </summary>
    public IEnumerator FillBlockFromSavedData(BlockData value) {
        AnimateAtFillBlock ();
        SetData (value);
        ActionManager.OnBlockFill ();
        yield return new WaitForSeconds (0.1f);
        GameBoardController.GetInstance ().CheckBoard (false, true);
        yield return null;
    }

    /// <summary>
    /// Merges the connected group of same-level blocks into this one. The cell's level goes up by
    /// the number of other blocks in the group. Example: a level-3 cell joined to two more level-3
    /// blocks becomes level 5, and those two are removed 0.04 s apart. isTransitioning blocks input
    /// for the whole merge.
    /// </summary>
    public IEnumerator IncreaseInLevel() {
        float intervalBetweenErase = 0.04f;

        isTransitioning                                             = true;
        // The recursive search includes this cell's own data; the position test below drops it
        // again, and obstacles and other levels are dropped as well.
        List<BlockData> rawNeighbours                               = GetNeighboursRecursive (new List<BlockData> (), true);
        List<BlockData> validNeighbours                             = new List<BlockData> ();

        foreach (BlockData neighbour in rawNeighbours) {
            if (neighbour.position != data.position && neighbour.type != BlockType.OBSTACLE && neighbour.level == data.level) {
                // Copies are stored, so the positions used below stay as they were when collected
                // while the board removes those blocks.
                validNeighbours.Add (neighbour.GetCopy ());
            }
        }

        // The level is written straight into data without SetData, so the state is not
        // re-evaluated here; UpdateUI below redraws it.
        data.level      += validNeighbours.Count;

        if (data.level > GameModel.gameSession.level) {
            GameModel.gameSession.SetMaxBlockLevel (data.level);
        }

        // Links are hidden on this cell and on every block to be removed before removal starts, so
        // no link is left pointing at a block that is gone.
        HideAllLinks ();

        foreach (BlockData neighbourData in validNeighbours) {
            GameBoardController.GetInstance ().GetBlockElementFromPosition (neighbourData.position).HideAllLinks ();
        }

        for (int i=0; i<validNeighbours.Count; i++) {
            GameBoardController.GetInstance ().RemoveAtPos (validNeighbours[i].position);
            yield return new WaitForSeconds (intervalBetweenErase);
        }

        ActionManager.OnBlockLevelUp (validNeighbours.Count);

        // The board is checked only after every removal has been staggered out.
        GameBoardController.GetInstance ().CheckBoard (true, false);

        PlayOnLevelUpSoundEffect ();
        UpdateUI ();

        isTransitioning = false;

        yield return null;
    }

    /// <summary>
    /// Removes each neighbour at this cell's level, except obstacles and the one at origin, passing
    /// this cell's position as the second argument, and then erases this cell. The isRemoving guard
    /// stops a second call during the same erase from running it again.
    /// </summary>
    public void EraseElementAndNeighbours(Vector2 origin) {
        if (isRemoving == false) {
            isRemoving = true;

            foreach (BlockData neighbour in neighbours) {
                if (!neighbour.position.Equals (origin) && neighbour.type != BlockType.OBSTACLE && neighbour.level == data.level) {
                    GameBoardController.GetInstance ().RemoveAtPos (neighbour.position, data.position);
                }
            }

            EraseElement ();
        }
    }

    /// <summary>
    /// Takes a copy of data before the level is set to 0, so previousData and the erased event both
    /// keep the old level and colour; setting level 0 through SetData drives the cell to EMPTY.
    /// </summary>
    public void EraseElement() {
        AnimateAtErase ();

        BlockData currentData   = data.GetCopy ();
        previousData            = currentData;

        BlockData dataCopy      = GetData ();
        dataCopy.level          = 0;
        SetData (dataCopy);

        ActionManager.OnBlockErased (currentData);
    }

    /// <summary>
    /// Plays the game-over pop and sound, then runs the normal erase.
    /// </summary>
    public void EraseElementAtGameOver () {
        AnimateAtEraseGameOver ();

        PlayOnEraseGameOverSoundEffect ();

        EraseElement ();
    }

    public void SetData(BlockData value) {
        SetData (value, false);
    }

    /// <summary>
    /// Stores value.GetCopy() rather than value, then lets CheckDataForState choose the state;
    /// inPipeline selects PREPARING for non-empty data.
    /// </summary>
    public void SetData(BlockData value, Boolean inPipeline) {
        data        = value.GetCopy ();

        CheckDataForState (inPipeline);
    }

    /// <summary>
    /// Level 0 always means EMPTY, even in the pipeline. Non-pipeline data with a level goes to
    /// PASSIVE and clears isRemoving; CheckNeighbours may raise it to ACTIVE afterwards.
    /// </summary>
    public void CheckDataForState(Boolean inPipeline) {
        if (data.level == 0) {
            SetState (BlockElementState.EMPTY);
        } else if (inPipeline) {
            SetState (BlockElementState.PREPARING);
        } else {
            isRemoving = false;
            SetState (BlockElementState.PASSIVE);
        }
    }

    public BlockData GetData() {
        return data;
    }

    /// <summary>
    /// Clearing isTransitioning before the restart matters: the stopped coroutine may have set the
    /// flag and never reached the line that clears it, which would leave presses ignored.
    /// </summary>
    protected void UpdateUI() {
        StopCoroutine ("UpdateUICoroutine");
        isTransitioning = false;
        StartCoroutine ("UpdateUICoroutine");
    }

    /// <summary>
    /// Draws the current state and, for some old/new state pairs, runs a timed transition in steps.
    /// The transition* fields are set before each Transition start, because Transition reads its
    /// targets from them. The final switch then applies colours by block type.
    /// </summary>
    protected IEnumerator UpdateUICoroutine() {
        if (data == null) {
            yield return null;
        }

        BlockGraphics blockGraphics = BlockResourcesController.GetInstance ().GetDefaultGraphics ();

        Color textColor            = data.GetUnityColor ();

        Color backgroundColor      = ColorsModel.HexToColor (blockGraphics.empty_block_color);
        Vector3 finalTextPos       = levelText.transform.localPosition;

        // Only the state is switched here; the old state is checked inside each case.
        switch (state) {
            case BlockElementState.PREPARING:
                backgroundColor         = data.GetUnityColor ();
                levelText.text          = data.level.ToString ();
                backgroundSprite.sortingOrder       = 0;
                finalTextPos.y          = blockGraphics.passive_text_pos;
                levelText.transform.localPosition   = finalTextPos;

                switch (data.type) {
                    case BlockType.STANDARD:
                        SetBackgroundSprite (blockGraphics.preparing);
                        textColor.a     = 1f;
                        break;
                    case BlockType.OBSTACLE:
                        SetBackgroundSprite (blockGraphics.obstacle);
                        textColor.a     = 1f;
                        break;
                    // Rainbow blocks hide their level text through a fully transparent text
                    // colour.
                    case BlockType.RAINBOW:
                        SetBackgroundSprite (blockGraphics.rainbow);
                        textColor.a     = 0f;
                        break;
                }
                break;
            // Emptied cell: if it was ACTIVE, it waits for the links, plays Active-Passive, fades
            // to the colour of the erased block with black text, then fades within 0.08 s to the
            // empty colour with clear text. Any other old state switches at once.
            case BlockElementState.EMPTY:
                textColor.a             = 0f;
                finalTextPos.y          = blockGraphics.passive_text_pos;
                backgroundSprite.sortingOrder   = -1;

                transitionBackColor         = backgroundColor;
                transitionTextColor         = textColor;
                transitionLevelTextPos      = finalTextPos;

                if (previousState == BlockElementState.ACTIVE) {
                    isTransitioning         = true;

                    SetLinksBasedOnPosition ();

                    float delayAnimationDuration    = EffectsModel.BLOCK_LINK_WAIT_ANIMATION_DURATION;
                    yield return new WaitForSeconds (delayAnimationDuration);

                    PlayAnimation ("Active-Passive");
                    transitionDuration      = EffectsModel.BLOCK_ACTIVE_TO_PASSIVE_ANIMATION_DURATION;
                    // previousData holds the erased block, so the fade starts from its colour
                    // instead of from the empty colour.
                    backgroundColor         = previousData.GetUnityColor ();
                    textColor               = Color.black;
                    textColor.a             = 1f;
                    finalTextPos.y          = blockGraphics.passive_text_pos;
                    transitionBackColor     = backgroundColor;
                    transitionTextColor     = textColor;
                    transitionLevelTextPos  = finalTextPos;

                    StopCoroutine ("Transition");
                    StartCoroutine ("Transition");

                    yield return new WaitForSeconds (transitionDuration);
                    transitionDuration      = 0.08f;
                    backgroundColor         = ColorsModel.HexToColor (blockGraphics.empty_block_color);
                    textColor.a             = 0f;
                    finalTextPos.y          = blockGraphics.passive_text_pos;
                    transitionBackColor     = backgroundColor;
                    transitionTextColor     = textColor;
                    transitionLevelTextPos  = finalTextPos;

                    StopCoroutine ("Transition");
                    StartCoroutine ("Transition");

                    yield return new WaitForSeconds (transitionDuration);
                    levelText.text          = string.Empty;
                    isTransitioning         = false;
                } else {
                    levelText.color       = textColor;
                    levelText.transform.localPosition   = finalTextPos;
                    levelText.text          = string.Empty;
                }
                SetBackgroundSprite (blockGraphics.empty);
                break;
            // A STANDARD block coming from ACTIVE waits for links and plays Active-Passive; one
            // coming from EMPTY fades in over 0.1 s. Other old states get no fade. Obstacle and
            // rainbow blocks only swap the sprite.
            case BlockElementState.PASSIVE:
                backgroundColor         = data.GetUnityColor ();

                textColor               = Color.black;
                textColor.a             = 1f;
                finalTextPos.y          = blockGraphics.passive_text_pos;
                backgroundSprite.sortingOrder   = -1;

                transitionBackColor         = backgroundColor;
                transitionTextColor         = textColor;
                transitionLevelTextPos      = finalTextPos;

                switch (data.type) {
                    case BlockType.STANDARD:
                        if (previousState == BlockElementState.ACTIVE) {
                            isTransitioning         = true;
                            levelText.text          = data.level.ToString ();
                            SetLinksBasedOnPosition ();

                            float delayAnimationDuration    = EffectsModel.BLOCK_LINK_WAIT_ANIMATION_DURATION;
                            yield return new WaitForSeconds (delayAnimationDuration);

                            PlayAnimation ("Active-Passive");
                            transitionDuration      = EffectsModel.BLOCK_ACTIVE_TO_PASSIVE_ANIMATION_DURATION;

                            StopCoroutine ("Transition");
                            StartCoroutine ("Transition");

                            yield return new WaitForSeconds (transitionDuration);
                            isTransitioning         = false;
                        } else if (previousState == BlockElementState.EMPTY) {
                            isTransitioning         = true;
                            levelText.text          = data.level.ToString ();
                            transitionDuration      = 0.1f;

                            StopCoroutine ("Transition");
                            StartCoroutine ("Transition");

                            yield return new WaitForSeconds (transitionDuration);
                            isTransitioning         = false;
                        }
                        SetBackgroundSprite (blockGraphics.passive);
                        break;
                    case BlockType.OBSTACLE:
                        backgroundSprite.sprite      = blockGraphics.obstacle;
                        levelText.text          = data.level.ToString ();
                        // An obstacle's text uses its own background colour, so the number blends
                        // into the block.
                        levelText.color       = backgroundColor;
                        break;
                    case BlockType.RAINBOW:
                        backgroundSprite.sprite      = blockGraphics.rainbow;
                        break;
                }
                break;
            // From PASSIVE, with a sprite already set, it plays Passive-Active, fades and only
            // then shows links. From ACTIVE again, for example after a neighbour change, it
            // refreshes text and links and fades over 0.1 s.
            case BlockElementState.ACTIVE:
                backgroundColor         = data.GetUnityColor ();

                textColor               = Color.black;
                textColor.a             = 1f;
                finalTextPos.y          = blockGraphics.active_text_pos;
                backgroundSprite.sortingOrder       = -1;

                transitionBackColor     = backgroundColor;
                transitionTextColor     = textColor;
                transitionLevelTextPos  = finalTextPos;

                // A Unity object converts to false when it is missing, so this branch needs a
                // sprite already on the background.
                if (previousState == BlockElementState.PASSIVE && backgroundSprite.sprite) {
                    isTransitioning         = true;

                    PlayAnimation ("Passive-Active");

                    transitionDuration      = EffectsModel.BLOCK_PASSIVE_TO_ACTIVE_ANIMATION_DURATION;

                    StopCoroutine ("Transition");
                    StartCoroutine ("Transition");
                    yield return new WaitForSeconds (transitionDuration);
                    SetLinksBasedOnPosition ();

                    float delayAnimationDuration    = EffectsModel.BLOCK_LINK_WAIT_ANIMATION_DURATION;
                    yield return new WaitForSeconds (delayAnimationDuration);
                    isTransitioning         = false;
                } else if (previousState == BlockElementState.ACTIVE) {
                    isTransitioning         = true;
                    levelText.text          = data.level.ToString ();
                    SetLinksBasedOnPosition ();

                    transitionDuration      = 0.1f;

                    StopCoroutine ("Transition");
                    StartCoroutine ("Transition");

                    yield return new WaitForSeconds (transitionDuration);
                    isTransitioning         = false;
                }
                SetBackgroundSprite (blockGraphics.active);
                break;
        }
        // Applied after every state branch and its waits. RAINBOW leaves backgroundSprite.color as
        // it is and blanks the text, while the other types set the background colour here.
        switch (data.type) {
            case BlockType.STANDARD:
                backgroundSprite.color           = backgroundColor;
                levelText.color       = Color.black;
                break;
            case BlockType.OBSTACLE:
                backgroundSprite.color           = backgroundColor;
                levelText.color       = backgroundColor;
                break;
            case BlockType.RAINBOW:
                levelText.text          = string.Empty;
                levelText.color       = textColor;
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Lerps background, link, text colour and text position from their values at start to the
    /// transition* targets over transitionDuration seconds, then snaps all of them to the targets.
    /// The link sprites always follow the background colour.
    /// </summary>
    protected IEnumerator Transition() {
        float   elapsedTime     = 0f;

        Color startingBackColor = backgroundSprite.color;
        Color startingTextColor = levelText.color;
        Vector3 startingTextPos = levelText.transform.localPosition;

        while (elapsedTime < transitionDuration) {
            // A channel that already matches its target is skipped on that frame.
            if (backgroundSprite.color != transitionBackColor) {
                Color newBackColor            = Color.Lerp (startingBackColor, transitionBackColor, elapsedTime / transitionDuration);
                backgroundSprite.color        = newBackColor;
                topLink.GetComponent<SpriteRenderer> ().color   = newBackColor;
                bottomLink.GetComponent<SpriteRenderer> ().color= newBackColor;
                leftLink.GetComponent<SpriteRenderer> ().color  = newBackColor;
                rightLink.GetComponent<SpriteRenderer> ().color = newBackColor;
            }

            if (levelText.color != transitionTextColor) {
                levelText.color       = Color.Lerp (startingTextColor, transitionTextColor, elapsedTime / transitionDuration);
            }

            if (!levelText.transform.localPosition.Equals (transitionLevelTextPos)) {
                levelText.transform.localPosition   = Vector3.Lerp (startingTextPos, transitionLevelTextPos, elapsedTime / transitionDuration);
            }

            elapsedTime             += Time.deltaTime;
            yield return new WaitForEndOfFrame ();
        }

        backgroundSprite.color          = transitionBackColor;
        topLink.GetComponent<SpriteRenderer> ().color   = transitionBackColor;
        bottomLink.GetComponent<SpriteRenderer> ().color= transitionBackColor;
        leftLink.GetComponent<SpriteRenderer> ().color  = transitionBackColor;
        rightLink.GetComponent<SpriteRenderer> ().color = transitionBackColor;

        levelText.color           = transitionTextColor;
        levelText.transform.localPosition   = transitionLevelTextPos;
        yield return null;
    }

    /// <summary>
    /// Links show only on an ACTIVE, non-obstacle cell, toward neighbours of the same level that
    /// are not obstacles. A neighbour with a smaller y turns on topLink and one with a larger y
    /// bottomLink, while x maps straight to left and right. A neighbour with the same y sets no
    /// vertical link.
    /// </summary>
    protected void SetLinksBasedOnPosition() {
        Boolean topLinkEnabled      = false;
        Boolean bottomLinkEnabled   = false;
        Boolean leftLinkEnabled     = false;
        Boolean rightLinkEnabled    = false;

        // During a slide the level and position compared come from slidingBlockData, but the
        // obstacle test still looks at data too.
        BlockData dataToProcess     = data;
        if (isSliding) {
            dataToProcess           = slidingBlockData;
        }

        if (state == BlockElementState.ACTIVE && dataToProcess.type != BlockType.OBSTACLE && data.type != BlockType.OBSTACLE) {
            foreach (BlockData neighbour in neighbours) {
                if (neighbour.type != BlockType.OBSTACLE && neighbour.level == dataToProcess.level) {
                    if (neighbour.position.y < dataToProcess.position.y) {
                        bottomLinkEnabled   = true;
                    } else if (neighbour.position.y > dataToProcess.position.y) {
                        topLinkEnabled      = true;
                    }

                    if (neighbour.position.x < dataToProcess.position.x) {
                        leftLinkEnabled     = true;
                    } else if (neighbour.position.x > dataToProcess.position.x) {
                        rightLinkEnabled    = true;
                    }
                }
            }
        }

        if (bottomLinkEnabled) {
            topLink.Show ();
        } else {
            topLink.Hide ();
        }

        if (topLinkEnabled) {
            bottomLink.Show ();
        } else {
            bottomLink.Hide ();
        }

        if (leftLinkEnabled) {
            leftLink.Show ();
        } else {
            leftLink.Hide ();
        }

        if (rightLinkEnabled) {
            rightLink.Show ();
        } else {
            rightLink.Hide ();
        }
    }

    public void HideAllLinks() {
        topLink.Hide ();
        bottomLink.Hide ();
        leftLink.Hide ();
        rightLink.Hide ();
    }

    /// <summary>
    /// Enables the background Animator before playing, because SetBackgroundSprite disables it.
    /// </summary>
    protected void PlayAnimation(string name) {
        backgroundSprite.gameObject.GetComponent<Animator> ().enabled     = true;
        backgroundSprite.gameObject.GetComponent<Animator> ().Play (name);
    }

    /// <summary>
    /// The Animator is disabled only when the sprite changes; setting the same sprite leaves a
    /// running animation alone.
    /// </summary>
    protected void SetBackgroundSprite(Sprite value) {
        if (backgroundSprite.sprite != value) {
            backgroundSprite.gameObject.GetComponent<Animator> ().enabled = false;
            backgroundSprite.sprite      = value;
        }
    }

    /// <summary>
    /// previousState must be written before state, since UpdateUICoroutine chooses its transition
    /// from the pair.
    /// </summary>
    public void SetState(BlockElementState value) {
        previousState               = state;
        state                       = value;

        UpdateUI ();
    }

    /// <summary>
    /// Touch devices use touch events and everything else uses the left mouse button. Down and move
    /// are registered with this gameObject as an extra argument, up without it; OnInputUp checks
    /// inputDownData.target2D itself before treating a release as a click.
    /// </summary>
    public void AddInputListeners() {
        if (Application.platform == RuntimePlatform.Android
        || Application.platform == RuntimePlatform.IPhonePlayer) {
           UserInputManager.AddListener (TouchInput.DOWN,          OnInputDown, gameObject);
           UserInputManager.AddListener (TouchInput.MOVE,          OnInputMove, gameObject);
           UserInputManager.AddListener (TouchInput.UP,            OnInputUp);
       } else {
           UserInputManager.AddListener (MouseInput.BUTTON_DOWN_LEFT, OnInputDown, gameObject);
           UserInputManager.AddListener (MouseInput.BUTTON_MOVE_LEFT, OnInputMove, gameObject);
           UserInputManager.AddListener (MouseInput.BUTTON_UP_LEFT,   OnInputUp);
       }
    }

    /// <summary>
    /// Removes the same three handlers that AddInputListeners chose for the platform.
    /// </summary>
    protected void OnDestroy() {
       if (Application.platform == RuntimePlatform.Android
        || Application.platform == RuntimePlatform.IPhonePlayer) {
           UserInputManager.RemoveListener (TouchInput.DOWN,       OnInputDown);
           UserInputManager.RemoveListener (TouchInput.MOVE,       OnInputMove);
           UserInputManager.RemoveListener (TouchInput.UP,         OnInputUp);
       } else {
           UserInputManager.RemoveListener (MouseInput.BUTTON_DOWN_LEFT, OnInputDown);
           UserInputManager.RemoveListener (MouseInput.BUTTON_MOVE_LEFT, OnInputMove);
           UserInputManager.RemoveListener (MouseInput.BUTTON_UP_LEFT,   OnInputUp);
       }
    }

    /// <summary>
    /// Presses are ignored outside PLAYING and during transitions. The press animation plays only
    /// where a release could act: an empty cell with a non-rainbow pipeline block, a standard
    /// passive block with a rainbow pipeline block, or an obstacle with a same-level standard or
    /// any rainbow pipeline block. The press data is recorded in every case.
    /// </summary>
    protected void OnInputDown(IUserInputData inputData) {
        if (GameStateManager.currentState != GameState.PLAYING
        || isTransitioning) {
            return;
        }

        if (state == BlockElementState.EMPTY && PipeLineController.GetCurrentBlockData ().type != BlockType.RAINBOW) {
            AnimateAtInputDown ();
        } else if (state == BlockElementState.PASSIVE) {
            if (data.type == BlockType.STANDARD && PipeLineController.GetCurrentBlockData ().type == BlockType.RAINBOW){
                AnimateAtInputDown ();
            } else if (data.type == BlockType.OBSTACLE)  {
                if (data.level == PipeLineController.GetCurrentBlockData ().level && PipeLineController.GetCurrentBlockData ().type == BlockType.STANDARD) {
                AnimateAtInputDown ();
                } else if (PipeLineController.GetCurrentBlockData ().type == BlockType.RAINBOW) {
                    AnimateAtInputDown ();
                }
            }
        }

        canTriggerClick         = true;
        inputDownData           = inputData;
        inputDownTime           = Time.time;
        previousInputPos        = inputData.GetWorldPosition ();

        buttonState             = BlockElementButtonState.DOWN;
    }

    /// <summary>
    /// A slide starts once, when no slide is running, SlideModel allows one, a press was recorded,
    /// the pointer is over 0.4 units from the press point and more than 0.06 s have passed.
    /// Example: a swipe of (0.5, -0.2) has length about 0.54 and is horizontal.
    /// </summary>
    protected void OnInputMove(IUserInputData inputData) {
        float inputTimeLength           = Time.time - inputDownTime;
        Vector2 swipeLength             = inputData.GetWorldPosition () - previousInputPos;
        if (isDragging == false && slideData == null && SlideModel.CanSlide () &&
            inputDownData != null && swipeLength.magnitude > MINIMUM_INPUT_DISTANCE_FOR_SLIDE && inputTimeLength > SLIDE_INPUT_DELAY) {
            slideData                   = new SlideData ();

            slideData.userData          = inputData;
            slideData.boardPos          = data.position;
            slideData.distance          = (swipeLength).magnitude;

            // The larger axis wins; equal lengths fall to Vertical.
            if (Mathf.Abs (swipeLength.x) > Mathf.Abs (swipeLength.y)) {
                slideData.type = SlideDirection.Horizontal;
            } else {
                slideData.type = SlideDirection.Vertical;
            }

            GameBoardController.GetInstance ().StartSlide (slideData);

            isDragging = true;
        } else if (slideData != null) {
            canTriggerClick             = false;
            slideData.distance          = (swipeLength).magnitude;
            GameBoardController.GetInstance ().Slide (slideData);
        }
    }

    /// <summary>
    /// A slide ends through the board's EndSlide coroutine and the scale is restored. Otherwise a
    /// click needs a press on this object, no transition, a short press or canTriggerClick, and
    /// under 0.5 units of travel. If any check fails the scale is simply restored.
    /// </summary>
    protected void OnInputUp(IUserInputData inputData) {
        Vector2 swipeLength             = inputData.GetWorldPosition () - previousInputPos;

        buttonState                     = BlockElementButtonState.UP;

        float timeLength                = Time.time - inputDownTime;
        if (isDragging == true) {
            slideData                   = null;
            isDragging                  = false;

            GameBoardController.GetInstance ().StartCoroutine (GameBoardController.GetInstance ().EndSlide ());
            AnimateAtInputUp ();
        } else {
            if (inputDownData != null && inputDownData.target2D == gameObject && !isTransitioning)  {
                if (canTriggerClick || timeLength < CLICK_THRESHOLD ) {
                    if (swipeLength.magnitude < MAXIMUM_INPUT_DISTANCE_FOR_CLICK) {
                        BlockData pipeLineData  = PipeLineController.GetCurrentBlockData ();
                        switch (state) {
                            // An empty cell takes standard or obstacle pipeline blocks; a rainbow
                            // block does nothing here.
                            case BlockElementState.EMPTY:
                                if (pipeLineData.type == BlockType.STANDARD || pipeLineData.type == BlockType.OBSTACLE) {
                                    StartCoroutine (FillBlockFromPipeline ());
                                } else {
                                    AnimateAtInputUp ();
                                }
                                break;
                            case BlockElementState.PASSIVE:
                                // A rainbow pipeline block becomes a standard block at this cell's
                                // level. Example: a rainbow clicked on a level-4 block turns the
                                // next block into a standard level 4.
                                if (data.type == BlockType.STANDARD && pipeLineData.type == BlockType.RAINBOW) {
                                    pipeLineData.type =  BlockType.STANDARD;
                                    pipeLineData.level =  data.level;
                                    PipeLineController.ModifyCurrentBlockData (pipeLineData);
                                    AnimateAtInputUp ();
                                } else if (data.type == BlockType.OBSTACLE)  {
                                    if (pipeLineData.type == BlockType.STANDARD && data.level == pipeLineData.level) {
                                        StartCoroutine (FillBlockFromPipeline ());
                                    } else if (pipeLineData.type == BlockType.RAINBOW) {
                                        pipeLineData.type = BlockType.STANDARD;
                                        pipeLineData.level = data.level;
                                        PipeLineController.ModifyCurrentBlockData (pipeLineData);
                                        AnimateAtInputUp ();
                                    }
                                }
                                break;
                            // On an ACTIVE cell, a rainbow pipeline block copies the level and
                            // anything else starts the merge in IncreaseInLevel.
                            case BlockElementState.ACTIVE:
                                if (pipeLineData.type == BlockType.RAINBOW) {
                                    pipeLineData.type =  BlockType.STANDARD;
                                    pipeLineData.level =  data.level;
                                    PipeLineController.ModifyCurrentBlockData (pipeLineData);
                                }else {
                                    StartCoroutine ("IncreaseInLevel");
                                }
                                break;
                        }
                    } else {
                        AnimateAtInputUp ();
                    }
                } else {
                    AnimateAtInputUp ();
                }
            } else {
                AnimateAtInputUp ();
            }
        }
        // Cleared after every release, so moves and releases without a new press cannot start a
        // slide or click.
        inputDownData               = null;
    }

    /// <summary>
    /// Replaces the list and re-evaluates the state at once.
    /// </summary>
    public void UpdateNeighbours(List<BlockData> value) {
        neighbours              = value;

        CheckNeighbours ();
    }

    /// <summary>
    /// Duplicates found by Contains are not added; callers can pass false to batch several changes
    /// before a single CheckNeighbours.
    /// </summary>
    public void AddNeighbour(BlockData value, Boolean checkNeighbours = true) {
        if (neighbours == null) {
            neighbours = new List<BlockData> ();
        }
        if (!neighbours.Contains (value)) {
            neighbours.Add (value);
        }

        if (checkNeighbours) {
            CheckNeighbours ();
        }
    }

    /// <summary>
    /// Matches on level and x,y rather than object identity. The loop breaks right after Remove, so
    /// at most one entry goes and the changed list is not enumerated again.
    /// </summary>
    public void RemoveNeighbour(BlockData value, Boolean checkNeighbours = true) {
        if (neighbours != null) {
            foreach (BlockData neighborData in neighbours) {
                if (neighborData.level == value.level && neighborData.x == value.x && neighborData.y == value.y) {
                    neighbours.Remove (neighborData);
                    break;
                }
            }
        }

        if (checkNeighbours) {
            CheckNeighbours ();
        }
    }

    /// <summary>
    /// Empty cells and obstacles keep their state. One same-level non-obstacle neighbour is enough
    /// for ACTIVE, and SetState runs even when the cell is already ACTIVE, which refreshes its
    /// links. Otherwise only a cell not yet PASSIVE is moved to PASSIVE.
    /// </summary>
    public void CheckNeighbours() {
        if (state == BlockElementState.EMPTY || data.type == BlockType.OBSTACLE) {
            return;
        }

        Boolean hasActiveNeighbour      = false;

        foreach (BlockData neighbour in neighbours) {
            if (neighbour.type != BlockType.OBSTACLE && neighbour.level == data.level) {
                hasActiveNeighbour      = true;
            }
        }

        if (hasActiveNeighbour) {
            SetState (BlockElementState.ACTIVE);
        } else if (state != BlockElementState.PASSIVE) {
            SetState (BlockElementState.PASSIVE);
        }
    }

    /// <summary>
    /// Creates the list on first use so callers never get null.
    /// </summary>
    public List<BlockData> GetNeighbours() {
        if (neighbours == null) {
            neighbours = new List<BlockData> ();
        }
        return neighbours;
    }

    /// <summary>
    /// Builds the connected group by depth-first search. Each call starts from the list passed in
    /// plus this cell's data, adds each unseen neighbour that has a controller and recurses into
    /// it. With the filter, only neighbours at this level that are not obstacles are followed.
    /// </summary>
    public List<BlockData> GetNeighboursRecursive(List<BlockData> existingNeighbours, Boolean filterByLevelAndType) {
        List<BlockData> _neighbours             = new List<BlockData>();
        _neighbours.AddRange (existingNeighbours);
        if (!_neighbours.Contains (data)) {
            _neighbours.Add (data);
        }

        foreach (BlockData neighbour in GetNeighbours ()) {
            BlockElementController neighbourController   = GameBoardController.GetInstance ().GetBlockElementFromPosition (neighbour.position);
            if (neighbourController != null && !_neighbours.Contains (neighbour)) {
                if (filterByLevelAndType) {
                    if (data.level == neighbour.level && neighbour.type != BlockType.OBSTACLE) {
                        _neighbours.Add (neighbour);
                        // The recursive result already contains the list passed in, so this
                        // AddRange adds duplicates. Example: in a chain A-B, A's list [A,B] gains
                        // B's result [A,B], giving [A,B,A,B]; the Distinct below reduces it to
                        // [A,B].
                        _neighbours.AddRange (neighbourController.GetNeighboursRecursive (_neighbours, filterByLevelAndType));
                    }
                } else {
                    _neighbours.Add (neighbour);
                    _neighbours.AddRange (neighbourController.GetNeighboursRecursive (_neighbours, filterByLevelAndType));
                }
            }
        }

        _neighbours                             = _neighbours.Distinct ().ToList ();
        return _neighbours;
    }

    /// <summary>
    /// Returns false when the new list is longer than the current one, or when an entry at the same
    /// index has the same position but a different level. Entries at the same index with different
    /// positions still count as the same. Example: current [(0,1) level 2], new [(0,1) level 3]
    /// gives false.
    /// </summary>
    protected Boolean HasSameNeighbours(List<BlockData> newNeighbours) {
        Boolean isSame = true;
        for (int i = 0; i < newNeighbours.Count; i++) {
            if (i < GetNeighbours ().Count) {
                if (GetNeighbours ()[i].position.x == newNeighbours[i].position.x
                &&  GetNeighbours ()[i].position.y == newNeighbours[i].position.y
                &&  GetNeighbours ()[i].level != newNeighbours[i].level) {
                    isSame = false;
                    break;
                }
            } else {
                isSame = false;
                break;
            }
        }
        return isSame;
    }
}
