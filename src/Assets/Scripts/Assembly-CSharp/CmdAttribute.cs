/*
 * Attribute whose presence marks a static method as a console command; it stores an optional
 * comment.
 */
using System;
using UnityEngine;

public class Cmd : Attribute
{
    public string m_Comment;

    public Cmd(string _comment = "")
    {
        m_Comment = _comment;
    }
}
