using System;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Node : ScriptableObject
{
    protected const float editorTimeToAnimate = 1;

    public string title;

    [HideInInspector]
    //Accepts events from the output points
    public bool acceptsEvents;

    [HideInInspector]
    public string Id;

    public InputAnchor[] inputs;

    public OutputAnchor[] outputs;

    [HideInInspector]
    public Vector2 position;

    [HideInInspector]
    public Vector2 size;

    public Graph graph;

    [NonSerialized]
    [HideInInspector]
    public bool isRunning;

    [NonSerialized]
    [HideInInspector]
    public bool editorOnlyFoldOut;

    [HideInInspector]
    public bool stopOnSync;

    public virtual void OnStarted()
    {

    }

    private void OnEnable()
    {
        init();
    }

    /// <summary>
    /// Add an output to this node.
    /// </summary>
    /// <returns>The output.</returns>
    /// <param name="name">Name.</param>
    public OutputAnchor addOutput(string theName, string ida = null)
    {
        OutputAnchor newOutput = ScriptableObject.CreateInstance<OutputAnchor>();
        newOutput.title = theName;
        newOutput.name = theName;
        newOutput.parentNode = this;
        newOutput.Id = ida != null ? ida : Guid.NewGuid().ToString();

        List<OutputAnchor> outputArray = new List<OutputAnchor>(outputs);
        outputArray.Add(newOutput);
        outputs = outputArray.ToArray();
        return newOutput;
    }

    /// <summary>
    /// Add an input to this node.
    /// </summary>
    /// <returns>The input.</returns>
    /// <param name="name">Name.</param>
    public InputAnchor addInput(string theName, string ida = null)
    {
        InputAnchor newInput = ScriptableObject.CreateInstance<InputAnchor>();
        newInput.title = theName;
        newInput.name = theName;
        newInput.parentNode = this;
        newInput.Id = ida != null ? ida : Guid.NewGuid().ToString();

        List<InputAnchor> inputList = new List<InputAnchor>(inputs);
        inputList.Add(newInput);
        inputs = inputList.ToArray();

        return newInput;
    }

    /// <summary>
    /// Returns the value of the output.
    /// </summary>
    /// <returns>The value.</returns>
    public virtual object getValue(string outputTitle)
    {
        OutputAnchor output = getOutputByTitle(outputTitle);
        if (output != null)
        {
            return output.Value;
        }
        return null;
    }

    /// <summary>
    /// Sets the value of the output of this node.
    /// </summary>
    /// <param name="outputID">output ID.</param>
    /// <param name="value">Value.</param>
    public virtual void setValue(string outputTitle, object value)
    {
        OutputAnchor output = getOutputByTitle(outputTitle);
        if (output != null)
        {
            output.Value = value;
        }
        else
        {
            Debug.LogError("Output '" + outputTitle + "' NOT FOUND!");
        }
    }

    /// <summary>
    /// Returns the value of a input
    /// </summary>
    /// <returns>The input value.</returns>
    /// <param name="inputTitle">input Title.</param>
    public virtual object getInputValue(string inputTitle, object def = null)
    {
        InputAnchor input = getInputByTitle(inputTitle);
        if (input != null)
        {
            object val = input.getValue();
            return val;
        }
        Debug.LogError(string.Format("Input {0} NOT found.", inputTitle));
        return def;
    }

    public string getInputString(string inputTitle, string def = null)
    {
        object val = getInputValue(inputTitle, def);
        return val as string;
    }

    public int getInputInt(string inputTitle, int def = 0)
    {
        object val = getInputValue(inputTitle, def);
        if (val == null)
        {
            Debug.LogError(string.Format("Value for input int {0} is NULL.", inputTitle));
            return def;
        }
        return (int)val;
    }

    public InputAnchor getInput(string id)
    {
        foreach (InputAnchor i in inputs)
            if (i.Id == id)
                return i;

        return null;
    }

    public OutputAnchor getOutput(string id)
    {
        foreach (OutputAnchor a in outputs)
            if (a.Id == id)
                return a;

        return null;
    }

    public InputAnchor getInputByTitle(string name)
    {
        foreach (InputAnchor i in inputs)
        {
            if (i == null)
            {
                Debug.LogError("Node '" + title + "' has a null input!");
                continue;
            }
            if (i.title == name)
                return i;
        }

        return null;
    }

    /// <summary>
    /// true when the an input is found and it has one or more links.
    /// </summary>
    public bool hasInput(string name)
    {
        foreach (InputAnchor i in inputs)
        {
            if (i != null && i.title == name)
                return i.linkedOutput != null;
        }
        return false;
    }

    public OutputAnchor getOutputByTitle(string name)
    {
        foreach (OutputAnchor a in outputs)
            if (a.title == name)
                return a;

        return null;
    }

    public void Link(Node b, string ida, string idb)
    {
        InputAnchor i = b.getInput(idb);
        OutputAnchor o = getOutput(ida);
        o.addInput(i);
        i.linkedOutput = o;
    }

    public int getIndexOfInput(InputAnchor temp)
    {
        int idx = 0;
        if (this == null)
        {
            Debug.LogError("This is null!");
            return -1;
        }

        if (inputs == null)
        {
            return -1;
        }

        foreach (InputAnchor i in inputs)
        {
            if (i == null)
            {
                Debug.LogErrorFormat("Input {0} for node {1} is null!", idx, title);
            }
            else if (i == temp)
            {
                return idx;
            }
            idx++;
        }
        return -1;
    }

    public int getIndexOfOutput(OutputAnchor temp)
    {
        int idx = 0;
        foreach (OutputAnchor i in outputs)
        {
            if (i == temp)
            {
                return idx;
            }
            idx++;
        }
        return -1;
    }

    public void SyncVia(string func)
    {
        OutputAnchor output = getOutputByTitle(func);
        if (output != null)
        {
            output.Sync();
        }
        else
        {
            Debug.LogWarning(string.Format("Node '{0}' doesn't have output {1}", name, func));
        }
    }

    public virtual void SyncFrom(string func)
    {
        MethodInfo mi = GetType().GetMethod(func, Type.EmptyTypes);
        if (mi != null)
        {
            mi.Invoke(this, null);
        }
        else
        {
            Debug.LogWarning(string.Format("Node {0} can not be synced throgh {1}", title, func));
        }
    }

    public void ResumeFromDebug()
    {
    }

    public List<FlowgraphOutput> getOutputAttributes()
    {
        List<FlowgraphOutput> result = new List<FlowgraphOutput>();
        var attributes = GetType().GetCustomAttributes(typeof(FlowgraphOutput), false);
        if (attributes != null)
        {
            foreach (FlowgraphOutput att in attributes)
            {
                result.Add(att);
            }
        }
        return result;
    }

    public List<FlowgraphInput> getInputAttributes()
    {
        List<FlowgraphInput> result = new List<FlowgraphInput>();
        var attributes = GetType().GetCustomAttributes(typeof(FlowgraphInput), false);
        if (attributes != null)
        {
            foreach (FlowgraphInput att in attributes)
            {
                result.Add(att);
            }
        }
        return result;
    }

    public FlowgraphOutput getOutputAttribute(string theTitle)
    {
        var attributes = GetType().GetCustomAttributes(typeof(FlowgraphOutput), false);
        if (attributes != null)
        {
            foreach (FlowgraphOutput att in attributes)
            {
                if (att.Title == theTitle)
                {
                    return att;
                }
            }
        }
        return null;
    }

    public FlowgraphInput getInputAttribute(string theTitle)
    {
        var attributes = GetType().GetCustomAttributes(typeof(FlowgraphInput), false);
        if (attributes != null)
        {
            foreach (FlowgraphInput att in attributes)
            {
                if (att.Title == theTitle)
                {
                    return att;
                }
            }
        }
        return null;
    }

    static int CompareOutputsByType(FlowgraphOutput x, FlowgraphOutput y)
    {
        return x.Type.CompareTo(y.Type);
    }

    static int CompareInputsByType(FlowgraphInput x, FlowgraphInput y)
    {
        return x.Type.CompareTo(y.Type);
    }

    public void sortOutputs()
    {
        List<OutputAnchor> sorted = new List<OutputAnchor>();//Sorted
        var attributes = getOutputAttributes();
        //Resort
        attributes.Sort(CompareOutputsByType);

        foreach (FlowgraphOutput att in attributes)
        {
            OutputAnchor fit = getOutputByTitle(att.Title);
            if (fit == null)
            {
                fit = addOutput(att.Title);
            }
            fit.anchorType = att.Type;
            sorted.Add(fit);
        }
        outputs = sorted.ToArray();

    }

    public void sortInputs()
    {
        List<InputAnchor> sorted = new List<InputAnchor>();//Sorted
        var attributes = getInputAttributes();
        //Resort
        attributes.Sort(CompareInputsByType);

        foreach (FlowgraphInput att in attributes)
        {
            InputAnchor fit = getInputByTitle(att.Title);
            if (fit == null)
            {
                fit = addInput(att.Title);
            }
            fit.anchorType = att.Type;
            sorted.Add(fit);
        }
        inputs = sorted.ToArray();

    }

    /// <summary>
    /// This method is called when the node is created.
    /// </summary>
    public virtual void init()
    {
        //Setup Arrays
        if (inputs == null)
        {
            inputs = new InputAnchor[0];
        }
        if (outputs == null)
        {
            outputs = new OutputAnchor[0];
        }

        name = title;

    }

    /// <summary>
    /// This method is called from the Graph Class when the node is initialized.
    /// </summary>
    public virtual void start()
    {
        isRunning = true;
    }

    /// <summary>
    /// This method is called by the Graph Class every tick until end is called from the node.
    /// </summary>
    public virtual void update(float dt)
    {
        //May be empty
    }

    /// <summary>
    /// Call this method explicitly to end node execution.
    /// </summary>
    public virtual void end()
    {
        //This won't be called by the Graph Class but might be called from the node itself.
        isRunning = false;
    }

    public virtual void forceEnd()
    {
        end();
    }

    public virtual void inintializeForEditor()
    {
        //This method is called when the node is being created by the graph editor.
        //This allows for nodes to be setup differently when in edit mode than when in run mode.
    }

    public virtual string Title
    {
        get
        {
            return title;
        }
    }

    /// <summary>
    /// Returns values from 0 to 1 representing the progress of this node.
    /// Can be used by other nodes to do interesting things :)
    /// </summary>
    public virtual float GetProgress()
    {
        return float.NegativeInfinity;
    }



    private void updateInEditMode(float dt)
    {
        //This method is called while the editor graph is running. Allowing nodes to update while on edit mode(Eg. for preview, animation or debug output)
    }

    public void CopyFieldValuesFromNode(Node node)
    {
        if (node != null)
        {
            foreach (FieldInfo fieldInfo in GetType().GetFields())
            {
                if (!fieldInfo.IsPublic)
                {
                    continue;
                }

                if (fieldInfo.IsStatic)
                {
                    continue;
                }

                if (fieldInfo.IsNotSerialized)
                {
                    continue;
                }

                if (fieldInfo.GetCustomAttributes(typeof(HideInInspector), true).Length > 0)
                {
                    continue;
                }
                if (fieldInfo.Name == "inputs") continue;
                if (fieldInfo.Name == "outputs") continue;

                FieldInfo otherInfo = node.GetType().GetField(fieldInfo.Name);

                if (otherInfo != null)
                {
                    fieldInfo.SetValue(this, otherInfo.GetValue(node));
                }
            }
        }
    }
}
