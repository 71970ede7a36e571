/*
 * Undo and redo over IStep objects kept on a history stack and a forward stack, where a keyframe
 * step closes a group that undo and redo move as one. AddStep pushes onto history and clears the
 * forward stack unless rollback is set. Step<T> turns values and delegates into an IStep.
 */
using System;
using System.Collections.Generic;

public class UndoRedo
{
    Stack<IStep> _history = new Stack<IStep>();
    Stack<IStep> _forward = new Stack<IStep>();
    public bool rollback; // 设置此状态的情况下,AddStep不起作用

    public UndoRedo()
    {
    }

    public void AddStep(IStep step)
    {
        if (!rollback)
        {
            _history.Push(step);
            _forward.Clear();
        }
    }

    /// <summary>
    /// Undoes only the top step, without the keyframe grouping that StepRollback() applies.
    /// </summary>
    public void StepRollback(int num)
    {
        if (_history.Count == 0)
            return;

        IStep step = _history.Pop();
        step.Rollback();

        _forward.Push(step);
    }

    /// <summary>
    /// Undoes the top step, then keeps going while the next step is not a keyframe. For example,
    /// after AddStep of N1, N2 and K with only K a keyframe, this undoes K, N2 and N1, and
    /// StepForward redoes N1, N2 and K.
    /// </summary>
    public void StepRollback()
    {
        if (_history.Count == 0)
            return;

        IStep step = _history.Pop();
        step.Rollback();

        _forward.Push(step);

        if (_history.Count > 0 && !_history.Peek().Keyframe())
        {
            StepRollback();
        }
    }

    public void StepForward()
    {
        if (_forward.Count == 0)
            return;

        IStep node = _forward.Pop();
        node.Forward();

        _history.Push(node);

        if (!node.Keyframe())
        {
            StepForward();
        }
    }

    public int ForwardCount()
    {
        return _forward.Count;
    }

    public int HistoryCount()
    {
        return _history.Count;
    }

    public void Clear()
    {
        _forward.Clear();
        _history.Clear();
    }
}

public class Step<T> : IStep
{
    private T source;
    private T destination;
    private Action<T> forward;
    private Action<T> rollback;
    bool keyframe;

    /// <summary>
    /// The same action receives destination on Forward and source on Rollback, so
    /// Step&lt;float&gt;(1, 5, set) sets 5 and undoes back to 1. The other constructor passes one
    /// value to two different actions.
    /// </summary>
    public Step(T source, T destination, Action<T> action, bool keyframe = true)
    {
        this.source = source;
        this.destination = destination;
        this.forward = action;
        this.rollback = action;
        this.keyframe = keyframe;
    }

    public Step(T value, Action<T> action, Action<T> rollback, bool keyframe = true)
    {
        this.source = value;
        this.destination = value;
        this.forward = action;
        this.rollback = rollback;
        this.keyframe = keyframe;
    }

    public void Forward()
    {
        forward(destination);
    }

    public void Rollback()
    {
        rollback(source);
    }

    public bool Keyframe()
    {
        return keyframe;
    }
}
