/*
 * An attribute that stores one settable help string given at construction.
 */
using System;

public class HelpAttribute : Attribute
{
    public HelpAttribute(string text)
    {
        this.Text = text;
    }

    public string Text
    {
        get;
        set;
    }
}
