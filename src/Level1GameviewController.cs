/*
 * Empty BaseView subclass that marks the level's game view.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

#pragma warning disable CS0169
#pragma warning disable CS0618
#pragma warning disable CS0067
#pragma warning disable CS0109
public class Level1GameviewController : BaseView
{
}
